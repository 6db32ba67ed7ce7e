using Microsoft.Xna.Framework;
using Xunit;
public class SmokeTests { [Fact] public void Runs() { Assert.Equal(1, (int)PlayerIndex.Two); } }
