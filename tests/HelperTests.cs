/*
 * Checks the MathZenvarex helpers with a fixed random seed: approximate equality, linear mapping,
 * random picks from an array, and the Range type with closed, open and infinite bounds.
 */
using System.Linq;
using Xunit;
using Zenvarex.Helpers;

// J26: MathZenvarex.
public class HelperTests
{
    [Fact]
    public void J26_MathZenvarex()
    {
        // A fixed seed makes the 200-draw "all values appear" checks repeatable.
        UnityEngine.Random.InitState(1);
        // These two cases place the tolerance between 0.0009 and 0.002.
        Assert.True(MathZenvarex.Approximately(1f, 1.0009f));
        Assert.False(MathZenvarex.Approximately(1f, 1.002f));
        Assert.Equal(new[] { 1, 2, 3 }, Enumerable.Range(0, 200).Select(_ => new[] { 1, 2, 3 }.GetRandomFromArray()).Distinct().OrderBy(x => x));
        // 0.5 is halfway through 0..1, so it maps to halfway through 50..100: 75.
        Assert.Equal(75f, MathZenvarex.Map(0.5f, 0, 1, 50, 100));

        var closed = new MathZenvarex.Range(1, 3);
        var open = new MathZenvarex.Range(1, 3, false, false);
        Assert.True(closed.IsNumberInRange(1) && closed.IsNumberInRange(3));
        Assert.False(open.IsNumberInRange(1) || open.IsNumberInRange(3) || closed.IsNumberInRange(3.01f));
        Assert.True(MathZenvarex.Range.Infinite.IsNumberInRange(1e30f));
        Assert.Equal(new[] { 1, 2, 3 }, Enumerable.Range(0, 200).Select(_ => closed.RandomInt()).Distinct().OrderBy(x => x));
        // An open (1, 3) range excludes both ends, so 2 is the only integer it can return.
        Assert.Equal(new[] { 2 }, Enumerable.Range(0, 50).Select(_ => open.RandomInt()).Distinct());
        // Integers inside [0.5, 2.5] are only 1 and 2; the non-integer ends are never returned.
        Assert.Equal(new[] { 1, 2 }, Enumerable.Range(0, 200).Select(_ => new MathZenvarex.Range(0.5f, 2.5f).RandomInt()).Distinct().OrderBy(x => x));
        Assert.All(Enumerable.Range(0, 100).Select(_ => closed.RandomFloat()), f => Assert.InRange(f, 1f, 3f));
    }
}
