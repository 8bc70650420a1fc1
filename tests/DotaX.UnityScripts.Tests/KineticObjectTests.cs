/*
 * Checks, through the example's builders, that startup sets the unit onto the terrain, that W
 * moves it up the Z slope, and that W leaves it in place when the move is blocked or not allowed.
 */
using DotaX.Example;
using DotaX.Kinetics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using UnityEngine.Components;
using UnityEngine.Core;
using Xunit;

public class KineticObjectTests
{
    private static Vector3 Start( KineticObject unit )
    {
        unit.Startup( null );
        return unit.GameObject.GetComponent<Transform>( ).Position;
    }

    [Fact]
    public void StartupPutsTheUnitAtTheTerrainHeight()
    {
        // At (192, 64) the unit sits halfway across cell (1, 0), whose corners have height 0 on
        // one Z side and 32 on the other, so the interpolated height is 16.
        Assert.Equal( new Vector3( 192, 16, 64 ), Start( Program.BuildMapAndUnit( 192, 64 ) ) );
    }

    [Fact]
    public void WMovesTheUnitUpTheSlopeByElapsedTimesMoveSpeed()
    {
        var unit = Program.BuildMapAndUnit( 192, 64 );
        Start( unit );
        float z = 64 + 0.02f * unit.MoveSpeed;
        // On this map height is Z * 32 / 128, which is z / 4.
        Assert.Equal( new Vector3( 192, z / 4, z ), Program.Frame( unit, Keys.W ) );
    }

    /// <summary>
    /// At z 240 the box spans Z 224 to 256, and Cell(256) is 2, so it already reaches the no-ground
    /// cell (1, 2); z 480 sits in the last row, near the map's edge at 512.
    /// </summary>
    [Theory]
    [InlineData( 480, SceneMode.Game, true )]
    [InlineData( 240, SceneMode.Game, true )]
    [InlineData( 64, SceneMode.Game, false )]
    [InlineData( 64, SceneMode.Editor, true )]
    public void OffTheMapIntoNoGroundWithNoModelOrOutsideGameModeWLeavesTheUnitWhereItWas( float z, SceneMode mode, bool model )
    {
        var unit = Program.BuildMapAndUnit( 192, z );
        var before = Start( unit );
        unit.GameObject.GameScene.Mode = mode;
        if ( !model ) unit.GameObject.GetComponent<Renderer>( ).ModelRenderer = null;
        Assert.Equal( before, Program.Frame( unit, Keys.W ) );
    }
}
