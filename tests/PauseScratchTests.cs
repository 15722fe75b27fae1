using Xunit;
public class PauseScratchTests
{
	[Fact]
	public void Scratch()
	{
		Play.InLevel("Bonus0");
		System.IO.File.WriteAllText("/tmp/pause-scratch/out.txt", Play.Screen() + Play.Do("frames 60", "screen", "where"));
	}
}
