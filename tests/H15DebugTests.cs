using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class H15DebugTests
{
    readonly ITestOutputHelper o;
    public H15DebugTests(ITestOutputHelper o) { this.o = o; }
    static object F(object x, string f) => x.GetType().GetField(f, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(x);
    [Fact]
    public void Dbg()
    {
        using var h = Harness.Town();
        h.Run("wait 3", "drag 6.1 -4.8 0.1 -4.8");
        var apple = h.Find("Apple");
        o.WriteLine("cam " + Camera.main.transform.position);
        h.Run("drag 10.4 -4.6 11.8 -2.8");
        var leo = h.Find("Leo").GetComponent<Character>();
        o.WriteLine(apple.transform.position + " " + F(apple.GetComponent<Edible>(), "canBeConsumed") + " " + apple.GetComponent<Animator>().CurrentStateName + " leo " + F(leo, "canConsumeEdibles"));
        o.WriteLine(h.Log.ToString());
    }
}
