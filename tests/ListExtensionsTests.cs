/*
 * Checks the NextOrDefault and PreviousOrDefault list extensions on a list with a repeated item,
 * where the occurrence used decides the answer.
 */
using System.Collections.Generic;
using Schirmfoto.Commons.Helper;
using Xunit;

namespace Schirmfoto.Tests
{
    public class ListExtensionsTests
    {
        [Fact]
        public void NextOrDefault_FollowsTheFirstOccurrence_AndGivesTheDefaultAtTheEndOrForAnAbsentItem()
        {
            var list = new List<string> { "a", "b", "a", "c" };

            // "a" is first found at index 0, so the next item is "b", not the "c" that follows its
            // second occurrence.
            Assert.Equal("b", list.NextOrDefault("a"));
            Assert.Null(list.NextOrDefault("c"));
            Assert.Equal("none", list.NextOrDefault("x", "none"));
        }

        [Fact]
        public void PreviousOrDefault_FollowsTheLastOccurrence_AndGivesTheDefaultAtTheStartOrForAnAbsentItem()
        {
            var list = new List<string> { "a", "b", "a", "c" };
            IList<string> array = new[] { "a", "b", "a", "c" };

            // The last "a" is at index 2, so the previous item is "b" at index 1. The array line
            // checks the same through an IList that is not a List.
            Assert.Equal("b", list.PreviousOrDefault("a"));
            Assert.Equal("b", array.PreviousOrDefault("a"));
            // "a" at index 0 has nothing before it, so the default null comes back.
            Assert.Null(new List<string> { "a", "b" }.PreviousOrDefault("a"));
            Assert.Equal("none", array.PreviousOrDefault("x", "none"));
        }
    }
}
