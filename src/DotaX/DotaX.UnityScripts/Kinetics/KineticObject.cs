/*
 * Moves a scene object over the single Landscape in its scene: WASD keys shift it while the scene
 * is in Game mode, and the terrain keeps it on the ground. Update saves the position in
 * _PreviousPosition, applies the key movement, then asks the landscape's map path whether the
 * model's extent box may stand on Ground cells there. A rejected move restores the saved position.
 * An accepted one snaps the object to terrain height and tilts it to the slope, the same placement
 * Startup does through PutOnSurface.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using System.Diagnostics;

using UnityEngine.Core;
using UnityEngine.Components;
using UnityEngine.Terrain;

namespace DotaX.Kinetics
{
    public class KineticObject : Component
    {
        /// <summary>
        /// Yaw in radians, applied as a Z rotation before the terrain tilt.
        /// </summary>
        private float _FaceDirection;
        private float moveSpeed;
        /// <summary>
        /// Position at the start of the current Update, restored whenever the frame's move is
        /// rejected.
        /// </summary>
        private Vector3 _PreviousPosition;

        #region Constructors

        public KineticObject() : base( null ) { Reset(); }

        public KineticObject( GameObject gameObject ) : base( gameObject ) { Reset();}

        /// <summary>
        /// Both constructors share these defaults; MoveSpeed is in units per second because Update
        /// scales it by elapsed seconds.
        /// </summary>
        private void Reset()
        {
            MoveSpeed = 2000;
            FaceDirection = 0;
            _PreviousPosition = Vector3.Zero;
        }

        #endregion Constructors

        #region Startup

        public override void Startup( GameTime time )
        {
            PutOnSurface( );
        }

        public void PutOnSurface()
        {
            var transform = GameObject.GetComponent<Transform>( );
            var Landscapes = GameObject.GameScene.GetComponentsInChildren<Landscape>( );

            Debug.Assert( Landscapes.Length == 1 );

            Vector3 t_z = Vector3.Zero, t_angle = Vector3.Zero;
            // GetHeightAndRotation fills t_z with a full position that replaces the current one,
            // and fills t_angle with slope angles.
            Landscapes[0].WarCraftMapPath.GetHeightAndRotation( transform.Position, ref t_z, ref t_angle );
            transform.Position = t_z;
            transform.RotationBefore = Matrix.CreateRotationZ( FaceDirection );
            transform.RotationAfter = Matrix.CreateRotationX( t_angle.X )
                                    * Matrix.CreateRotationY( t_angle.Y )
                                    * Matrix.CreateRotationZ( t_angle.Z )
                                    ;
            transform.Rotation = new Vector3( 0, -1.57f, -1.57f );
        }

        #endregion Startup

        #region Update

        /// <summary>
        /// The save must happen before the input nudge, or a rejected move would have nothing to
        /// roll back to.
        /// </summary>
        public override void Update( GameTime gameTime )
        {
            var transform = GameObject.GetComponent<Transform>( );
            var Landscapes = GameObject.GameScene.GetComponentsInChildren<Landscape>( );

            Debug.Assert( Landscapes.Length == 1 );

            _PreviousPosition = transform.Position;

            if ( GameObject.GameScene.Mode == SceneMode.Game )
            {
                var im = GameObject.GameScene.Game.InputManager;
                float elapsed = (float)gameTime.ElapsedGameTime.TotalSeconds;
                Vector3 nudge = new Vector3( 0, 0, 0 );

                // Each key adds elapsed * MoveSpeed on its axis; at 0.016 s and 2000 that is 32,
                // so W+A gives (32, 0, 32), and opposite keys such as A+D cancel out.
                if ( im.IsKeyDown( Keys.A ) ) nudge.X += elapsed * MoveSpeed;
                if ( im.IsKeyDown( Keys.D ) ) nudge.X -= elapsed * MoveSpeed;
                if ( im.IsKeyDown( Keys.W ) ) nudge.Z += elapsed * MoveSpeed;
                if ( im.IsKeyDown( Keys.S ) ) nudge.Z -= elapsed * MoveSpeed;

                transform.Position += nudge;
            }

            bool t_CanAct = true;
            var renderer = GameObject.GetComponent<UnityEngine.Components.Renderer>( );

            // With no model there is no extent box to test, so the key movement is undone and
            // base.Update is skipped.
            if ( renderer.ModelRenderer == null )
            {
                transform.Position = _PreviousPosition;
            }
            else
            {
                var model = renderer.ModelRenderer.Model;

                Vector3 extentMin = new Vector3( model.Extent.Min.X, model.Extent.Min.Y, model.Extent.Min.Z );
                Vector3 extentMax = new Vector3( model.Extent.Max.X, model.Extent.Max.Y, model.Extent.Max.Z );

                var t_landscape = Landscapes[0];

                // can't act.
                if ( !t_landscape.WarCraftMapPath.CanAct( EGridType.Ground, transform.Position, extentMin, extentMax ) )
                {
                    transform.Position = _PreviousPosition;
                    t_CanAct = false;
                }

                // can act.
                if ( t_CanAct == true )
                {
                    // Terrain placement repeats PutOnSurface so the object follows height and
                    // slope every accepted frame.
                    Vector3 t_z = Vector3.Zero, t_angle = Vector3.Zero;
                    t_landscape.WarCraftMapPath.GetHeightAndRotation( transform.Position, ref t_z, ref t_angle );
                    transform.Position = t_z;
                    transform.RotationBefore = Matrix.CreateRotationZ( FaceDirection );
                    transform.RotationAfter = Matrix.CreateRotationX( t_angle.X )
                                            * Matrix.CreateRotationY( t_angle.Y )
                                            * Matrix.CreateRotationZ( t_angle.Z )
                                            ;
                    transform.Rotation = new Vector3( 0, -1.57f, -1.57f );
                }

                // Reached only when the renderer has a model, whether or not the move was
                // accepted.
                base.Update( gameTime );
            }
        }

        public float FaceDirection
        {
            get { return _FaceDirection; }
            set { _FaceDirection = value; }
        }

        public float MoveSpeed
        {
            get { return moveSpeed; }
            set { moveSpeed = value; }
        }

        #endregion Update
    }
}
