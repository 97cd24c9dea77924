/*
 * Variant of the basic tile that also carries a read-only fraction of damage negated, limited to
 * the range 0 to 1 in the inspector.
 */
using UnityEngine;

namespace Zenvarex.Environment.Tilemap
{
    [CreateAssetMenu(menuName = "Zenvarex/Blocks/FallDamageNegating")]
    public class FallDamageNegatingBlock : BasicBlock
    {
        #region Private members
        
        [Range(0f, 1f)]
        [SerializeField] 
        private float damageNegated = default;
        #endregion

        #region Public members

        public float DamageNegated => damageNegated;
        #endregion
    }
}
