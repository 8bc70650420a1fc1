/*
 * Builds a small terrain and one kinetic unit in a game-mode scene, then drives the unit one frame
 * at a time by faking a held key and reading back its position. Main prints that position after
 * each frame, and the tests call the same two methods.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using DotaX.Kinetics;
using UnityEngine.Components;
using UnityEngine.Core;
using UnityEngine.Terrain;

namespace DotaX.Example
{
    public static class Program
    {
        // 4 x 4 cells of 128 rising along Z; cell ( 1, 2 ) is not ground.
        public static KineticObject BuildMapAndUnit( float x, float z )
        {
            var scene = new GameScene { Mode = SceneMode.Game };
            var path = new WarCraftMapPath { CellSize = 128, Heights = new float[ 5, 5 ], Ground = new bool[ 4, 4 ] };
            // One pass fills both arrays: i runs over the 25 height corners, with i / 5 and i % 5
            // as the two indices, and the first 16 values of i also cover the 4 x 4 ground cells,
            // with i / 4 and i % 4.
            for ( int i = 0; i < 25; i++ )
            {
                // Height depends only on the second index, the Z corner, rising 32 per cell of
                // 128, so the ground climbs a quarter unit per unit of Z; i = 7 gives Heights[ 1,
                // 2 ] = 64.
                path.Heights[ i / 5, i % 5 ] = i % 5 * 32;
                // i = 6 is the only value that lands on [ 1, 2 ], since 6 / 4 = 1 and 6 % 4 = 2.
                if ( i < 16 ) path.Ground[ i / 4, i % 4 ] = i != 6;
            }
            var map = new GameObject { GameScene = scene };
            map.Components.Add( new Landscape { GameObject = map, WarCraftMapPath = path } );
            var unit = new GameObject { GameScene = scene };
            var kinetic = new KineticObject( unit );
            // A cube 32 wide centred on the unit's position, so a unit at x = 192 spans X 176 to
            // 208 and stays inside cell column 1.
            var model = new Model { Extent = new BoundingBox( new Vector3( -16 ), new Vector3( 16 ) ) };
            // Y starts at 0, and the tests expect Startup to lift the unit onto the terrain
            // surface.
            unit.Components.AddRange( new Component[] { new Transform { GameObject = unit, Position = new Vector3( x, 0, z ) }, new Renderer { GameObject = unit, ModelRenderer = new ModelRenderer { Model = model } }, kinetic } );
            scene.GameObjects.AddRange( new[] { map, unit } );
            return kinetic;
        }

        public static Vector3 Frame( KineticObject unit, Keys key )
        {
            // Replaces the whole keyboard state, so only this key counts as held, and a key from
            // an earlier frame is released.
            unit.GameObject.GameScene.Game.InputManager.KeyboardState = new KeyboardState( key );
            // Each frame passes 0.02 s of elapsed time, and the same unit carries over between
            // calls, so successive frames add up.
            unit.Update( new GameTime( TimeSpan.Zero, TimeSpan.FromSeconds( 0.02 ) ) );
            return unit.GameObject.GetComponent<Transform>( ).Position;
        }

        public static void Main( string[] args )
        {
            var unit = BuildMapAndUnit( 192, 64 );
            unit.Startup( new GameTime( ) );
            Console.WriteLine( "start: " + unit.GameObject.GetComponent<Transform>( ).Position );
            foreach ( var arg in args )
            {
                // Parsing ignores case, and the returned bool is ignored: a word that is not a key
                // name leaves key at its default, Keys.None, so that frame runs with no key held.
                Enum.TryParse( arg, true, out Keys key );
                Console.WriteLine( arg + ": " + Frame( unit, key ) );
            }
        }
    }
}
