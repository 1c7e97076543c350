using System.Globalization;
using System.Threading;
using UnityEngine;
using Xunit;

public class ExtensionMethodsTests
{
	[Fact]
	public void NumbersAreWrittenAndReadInvariantWhateverTheCulture()
	{
		CultureInfo culture = Thread.CurrentThread.CurrentCulture;
		Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			Assert.Equal("TILE_COLOR=0.5,0.25", "TILE_COLOR={0},{1}".FormatString(0.5f, 0.25f));
			Assert.Equal(new Vector3(1.5f, 0, -2), "1.5, 0.0, -2.0".FromString<Vector3>(','));
		}
		finally { Thread.CurrentThread.CurrentCulture = culture; }
	}

	[Fact]
	public void ModKeepsNegativeAnglesInRange()
	{
		Assert.Equal(3f, (-1f).Mod(4));
		Assert.Equal(1f, 5f.Mod(4));
	}
}
