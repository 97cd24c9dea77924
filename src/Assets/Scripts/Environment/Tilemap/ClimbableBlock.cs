/*
 * Holds designer-set speed limits for climbing and lowering on a block asset made from the Unity
 * Create menu, and exposes them read-only.
 */
using UnityEngine;

namespace Zenvarex.Environment.Tilemap
{
	[CreateAssetMenu(menuName = "Zenvarex/Blocks/Climbable")]
	public class ClimbableBlock : BasicBlock
	{
		#region Private members

		/// <summary>
		/// Serialized so the values are set in the Inspector; each of the four is zero until
		/// assigned.
		/// </summary>
		[SerializeField] 
		private float maxClimbingSpeed = default;
		  
		[SerializeField] 
		private float minClimbingSpeed = default;
		  
		[SerializeField] 
		private float maxLoweringSpeed = default;
		  
		[SerializeField] 
		private float minLoweringSpeed = default;
		#endregion

		#region Public members

		public float MaxClimbingSpeed => maxClimbingSpeed;

		public float MinClimbingSpeed => minClimbingSpeed;

		public float MaxLoweringSpeed => maxLoweringSpeed;

		public float MinLoweringSpeed => minLoweringSpeed;
		#endregion
	}
}
