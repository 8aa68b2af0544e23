using Xunit;
using Xunit.Abstractions;
public class TmpH16
{
    readonly ITestOutputHelper o; public TmpH16(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void Twice()
    {
        for (int i = 0; i < 2; i++)
        {
            using var h = new Harness("Game");
            h.Run("wait 3", "tap 0 0", "tap 0 0", "tap 0 0", "tap 0 0", "wait 3", "drag 3 -4.5 -5 -4.5", "wait 0.5", "show Main Camera", "drag 12.4 2.4 10.6 3 1", "wait 1", "show Ruby");
            o.WriteLine("=== run " + i + "\n" + h.Log.ToString());
        }
    }
}
