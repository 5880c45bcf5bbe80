using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine stand-in is one shared world, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class HelpersTests
{
	[Fact]
	public void FormatScorePadsToSixDigits()
	{
		Assert.Equal("000042", Helpers.FormatScore(42));
		Assert.Equal("123456", Helpers.FormatScore(123456));
		Assert.Equal("000000-5", Helpers.FormatScore(-5));
	}

	[Theory]
	[InlineData(TransitionType.Linear, 4)]
	[InlineData(TransitionType.EaseInQuad, 3)]
	[InlineData(TransitionType.EaseOutQuad, 5)]
	[InlineData(TransitionType.EaseInOutQuad, 4)]
	public void EachTransitionRunsFromStartToEnd(TransitionType type, float half)
	{
		// Every curve runs from 2 to 6; at the midpoint linear gives 4, ease-in 2 + 4 × 0.25 = 3,
		// ease-out 2 + 4 × 0.75 = 5, and ease-in-out 4.
		Helpers.TransitionDelegate transition = Helpers.GetTransitionMethod(type);
		Assert.Equal(2, transition(2, 6, 0), 4);
		Assert.Equal(half, transition(2, 6, 0.5f), 4);
		Assert.Equal(6, transition(2, 6, 1), 4);
	}

	[Fact]
	public void EaseInOutEasesInOverTheFirstHalf()
	{
		// 2.5 is 2 plus 4 × 0.125, and 0.125 is 2 × 0.25², the ease-in shape squeezed into the
		// first half.
		Assert.Equal(2.5f, Helpers.TransitionEaseInOutQuad(2, 6, 0.25f), 4);
	}

	[Fact]
	public void RandomElementsComeFromTheWholeCollection()
	{
		HashSet<int> set = new HashSet<int> { 1, 2, 3 };
		List<int> list = new List<int> { 4, 5, 6 };
		HashSet<int> seen = new HashSet<int>();
		// 300 rounds make it practically certain that every value turns up; an empty set gives the
		// default 0 while an empty list throws.
		for(int i = 0; i < 300; i++)
		{
			seen.Add(Helpers.GetRandomElement(set));
			seen.Add(Helpers.GetRandomElement(list));
		}
		Assert.Equal(new HashSet<int> { 1, 2, 3, 4, 5, 6 }, seen);
		Assert.Equal(0, Helpers.GetRandomElement(new HashSet<int>()));
		Assert.Throws<ArgumentOutOfRangeException>(() => Helpers.GetRandomElement(new List<int>()));
	}

	[Fact]
	public void FirstElementOrDefault()
	{
		Assert.Equal("a", Helpers.GetFirstElement(new HashSet<string> { "a" }));
		Assert.Null(Helpers.GetFirstElement(new HashSet<string>()));
	}

	[Fact]
	public void NoiseLoopMeetsItselfAfterOnePeriod()
	{
		float start = Helpers.SimplexNoise.noiseLoop(0.3f, 0.7f, 0, 5);
		// With a period of 5, time 5 matches time 0 to five decimals, while half a period away
		// differs at three.
		Assert.Equal(start, Helpers.SimplexNoise.noiseLoop(0.3f, 0.7f, 5, 5), 5);
		Assert.NotEqual(start, Helpers.SimplexNoise.noiseLoop(0.3f, 0.7f, 2.5f, 5), 3);
	}

	[Fact]
	public void SetLayerReachesGrandchildren()
	{
		GameObject root = new GameObject("root");
		GameObject child = new GameObject("child");
		GameObject grandchild = new GameObject("grandchild");
		child.transform.parent = root.transform;
		grandchild.transform.parent = child.transform;
		Helpers.SetLayer(root.transform, 8);
		Assert.Equal(new[] { 8, 8, 8 }, new[] { root.layer, child.layer, grandchild.layer });
	}
}
