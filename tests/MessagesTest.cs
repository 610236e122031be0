/*
 * Checks that listeners added with AddListener run on SendMessage in descending priority, and that
 * listeners with equal priority run in the order they were added; each handler writes one label
 * into a shared list that the test then compares.
 */
using System;
using System.Collections.Generic;
using garlavio;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MessagesTest
{
    class Ping { }

    [Fact]
    public void HigherPriorityRunsFirstAndEqualOnesInOrderAdded()
    {
        var order = new List<string>();
        Action<Ping, object> low = (m, s) => order.Add("-1");
        Action<Ping, object> first = (m, s) => order.Add("0a");
        Action<Ping, object> second = (m, s) => order.Add("0b");
        Action<Ping, object> high = (m, s) => order.Add("1000");
        this.AddListener(low, -1);
        // No priority is passed here, and the expected order places these between 1000 and -1, so
        // the default rank lies between those two values.
        this.AddListener(first);
        this.AddListener(second);
        this.AddListener(high, 1000);

        this.SendMessage(new Ping());

        Assert.Equal(new[] { "1000", "0a", "0b", "-1" }, order);
        foreach (var h in new[] { low, first, second, high }) this.RemoveListener(h);
    }
}
