// Stand-in for the DotaX engine, the host that loads the scripts: only the members that they call.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using UnityEngine.Core;

namespace UnityEngine.Core
{
    public enum SceneMode { Editor, Game }

    public class Component
    {
        public Component( GameObject gameObject = null ) { GameObject = gameObject; }

        public GameObject GameObject { get; set; }

        public virtual void Startup( GameTime time ) { }

        public virtual void Update( GameTime gameTime ) { }
    }

    public class GameObject
    {
        public GameScene GameScene { get; set; }
        public List<Component> Components { get; } = new List<Component>();

        public T GetComponent<T>() where T : Component
        {
            return Components.OfType<T>().FirstOrDefault();
        }
    }

    public class GameScene
    {
        public SceneMode Mode { get; set; }
        public Game Game { get; } = new Game();
        public List<GameObject> GameObjects { get; } = new List<GameObject>();

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return GameObjects.SelectMany( o => o.Components ).OfType<T>().ToArray();
        }
    }

    public class Game
    {
        public InputManager InputManager { get; } = new InputManager();
    }

    public class InputManager
    {
        public KeyboardState KeyboardState { get; set; }

        public bool IsKeyDown( Keys key ) { return KeyboardState.IsKeyDown( key ); }
    }
}

namespace UnityEngine.Components
{
    public class Transform : Component
    {
        public Vector3 Position { get; set; }
        public Vector3 Rotation { get; set; }
        public Matrix RotationBefore { get; set; }
        public Matrix RotationAfter { get; set; }
    }

    public class Renderer : Component
    {
        public ModelRenderer ModelRenderer { get; set; }
    }

    public class ModelRenderer
    {
        public Model Model { get; set; }
    }

    public class Model
    {
        public BoundingBox Extent { get; set; }
    }
}

namespace UnityEngine.Terrain
{
    public enum EGridType { Ground }

    public class Landscape : Component
    {
        public WarCraftMapPath WarCraftMapPath { get; set; }
    }

    // Cells across X and Z (Y is up), Heights at their corners, Ground where ground units may stand.
    public class WarCraftMapPath
    {
        public float CellSize { get; set; }
        public float[,] Heights { get; set; }
        public bool[,] Ground { get; set; }

        private int Cell( float at )
        {
            return (int)MathF.Floor( at / CellSize );
        }

        public void GetHeightAndRotation( Vector3 position, ref Vector3 z, ref Vector3 angle )
        {
            int i = Cell( position.X ), j = Cell( position.Z );
            float u = position.X / CellSize - i, v = position.Z / CellSize - j;
            float h00 = Heights[ i, j ], h10 = Heights[ i + 1, j ], h01 = Heights[ i, j + 1 ], h11 = Heights[ i + 1, j + 1 ];
            float slopeX = MathHelper.Lerp( h10 - h00, h11 - h01, v ) / CellSize;
            float slopeZ = MathHelper.Lerp( h01 - h00, h11 - h10, u ) / CellSize;

            z = new Vector3( position.X, MathHelper.Lerp( MathHelper.Lerp( h00, h10, u ), MathHelper.Lerp( h01, h11, u ), v ), position.Z );
            angle = new Vector3( -MathF.Atan( slopeZ ), 0, MathF.Atan( slopeX ) );
        }

        public bool CanAct( EGridType type, Vector3 position, Vector3 extentMin, Vector3 extentMax )
        {
            for ( int i = Cell( position.X + extentMin.X ); i <= Cell( position.X + extentMax.X ); i++ )
            {
                for ( int j = Cell( position.Z + extentMin.Z ); j <= Cell( position.Z + extentMax.Z ); j++ )
                {
                    if ( i < 0 || j < 0 || i >= Ground.GetLength( 0 ) || j >= Ground.GetLength( 1 ) || !Ground[ i, j ] ) return false;
                }
            }
            return true;
        }
    }
}
