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
    [Theory, InlineData("Apple", 10.4f, -4.6f), InlineData("Juice", 9.6f, -4.5f)]
    public void Dbg(string n, float x, float y)
    {
        using var h = Harness.Town();
        h.Run("wait 3", "drag 6.1 -4.8 0.1 -4.8");
        var apple = h.Find(n); o.WriteLine("cam " + Camera.main.transform.position + h.Log);
        Host.PointerDown(Camera.main.WorldToScreenPoint(new Vector2(x, y)));
        Host.Step(0.1f);
        for (int i = 1; i <= 30; i++) { Host.PointerMove(Camera.main.WorldToScreenPoint(Vector2.Lerp(new Vector2(x, y), new Vector2(11.8f, -2.8f), i / 30f))); Host.Frame(); }
        Host.Step(0.1f);
        o.WriteLine("before up " + apple.transform.position + " " + F(apple.GetComponent<Edible>(), "canBeConsumed") + " " + apple.GetComponent<Draggable>().IsBeingDragged);
        Host.PointerUp();
        for (int i = 0; i < 5; i++) { Host.Frame(); o.WriteLine(i + " " + Time.time + " " + (apple ? apple.transform.position + " " + F(apple.GetComponent<Edible>(), "canBeConsumed") + " " + apple.GetComponent<Animator>().CurrentStateName : "gone")); }
    }
}
