using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class H15DebugTests
{
    readonly ITestOutputHelper o;
    public H15DebugTests(ITestOutputHelper o) { this.o = o; }
    string L(Harness h, string n)
    {
        var i = h.Find(n).GetComponent<Ingredient>();
        var set = (HashSet<Collider2D>)typeof(Ingredient).GetField("collidedWithList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(i);
        var s = n + ":";
        foreach (var c in set) s += " " + (c ? c.name : "dead");
        return s;
    }
    [Fact]
    public void Dbg()
    {
        using var h = new Harness("Game");
        h.Run("wait 3", "drag 6.1 -4.8 0.1 -4.8");
        o.WriteLine(L(h, "Flour") + " | " + L(h, "Stone"));
        h.Run("drag 8.4 -4.4 7.6 -3.6", "wait 1");
        o.WriteLine(L(h, "Flour") + " | " + L(h, "Stone"));
        h.Session.Run("drag 7.6 -3.6 8.4 -4.4");
        o.WriteLine(L(h, "Flour") + " | " + L(h, "Stone"));
        o.WriteLine(h.Log.ToString());
    }
}
