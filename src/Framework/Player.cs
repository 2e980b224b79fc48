/*
 * Simulates, animates and draws one stick-figure fighter. On each call HandleInput reads the
 * keyboard and gamepad, moves the figure, applies gravity and jumps, and runs the attack countdown
 * that damages overlapping enemies and players. It also eases the four limb angles. Update then
 * regenerates health, detects damage, fades the figure out on death and back in on respawn. Draw
 * builds the limbs from those angles, refreshes Bounds and renders, so the hit tests in
 * HandleInput use the shape from the last Draw. SendData and SetData carry the same state over the
 * network for a remotely controlled copy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Doodleman.Screens;

namespace Doodleman.Framework
{
    internal class Player
    {
        #region Placeholder Controls

        /// <summary>
        /// Default key bindings. The setters let them be remapped, but the thumbstick override in
        /// HandleInput still checks the arrow keys directly.
        /// </summary>
        private Keys moveLeft = Keys.Left;
        private Keys moveRight = Keys.Right;
        private Keys jump = Keys.Up;
        private Keys attack = Keys.Space;

        public Keys MoveLeft { get { return moveLeft; } set { moveLeft = value; } }
        public Keys MoveRight { get { return moveRight; } set { moveRight = value; } }
        public Keys Jump { get { return jump; } set { jump = value; } }
        public Keys Attack { get { return attack; } set { attack = value; } }

        #endregion

        /// <summary>
        /// Limb angles in radians, turned into endpoints by Draw through cos and sin; PiOver4 is
        /// the rest pose that AnimateStand eases back to.
        /// </summary>
        private float leftArmRotation = MathHelper.PiOver4;
        private float rightArmRotation = MathHelper.PiOver4;
        private float leftLegRotation = MathHelper.PiOver4;
        private float rightLegRotation = MathHelper.PiOver4;
        /// <summary>
        /// Health. Update treats 100 as the regeneration cap and 0 or below as death.
        /// </summary>
        private int HP = 100;
        private int power = 5;
        /// <summary>
        /// Attack calls remaining. HandleInput starts it at maxAttackTime for the keyboard or 10
        /// for the gamepad, counts it down, and allows a new attack only once it is back at 0.
        /// </summary>
        private float attackTime = 0;
        private float maxAttackTime = 15f;
        private int score = 0;
        /// <summary>
        /// Fraction of a health point gained per Update; with 0.1 the accumulator in healthRecovery
        /// reaches 1 after ten calls and HP rises by one.
        /// </summary>
        private float healthRecoveryRate = 0.1f;
        private double healthRecovery = 0;

        private float armLength = 20;
        private float legLength = 20;
        private float bodyLength = 20;

        private float speed = 2.5f;
        /// <summary>
        /// Vertical lift in pixels, subtracted from the drawn origin. AnimateBounce eases it toward
        /// the lower foot's drop so the feet stay on the floor, and the keyboard jump requires it
        /// to be positive.
        /// </summary>
        private float bounce = 0;
        /// <summary>
        /// Set to 1 by Update when HP drops and reduced by 0.1 per call afterwards. Draw shows the
        /// hit sprite while it is positive and uses it as that sprite's alpha.
        /// </summary>
        private float hitTime = 0;

        public Vector2 Position { get { return position; } set { position = value; } }
        public int Health { get { return HP; } set { HP = value; } }
        public Rectangle Bounds { get { return bounds; } }
        public int Score { get { return score; } }
        public Color Color { get { return color; } set { color = value; } }
        public int Power { get { return power; } set { power = value; } }

        private Color color = Color.Black;

        private ScreenManager manager;
        /// <summary>
        /// HP as of the previous Update, compared against to detect damage taken between calls.
        /// </summary>
        private int lastHP;

        /// <summary>
        /// Opacity, stepped by 15 per Update: down to 0 while dead and up to 255 while alive. 255
        /// is a multiple of 15, so both ends are reached exactly, in 17 steps.
        /// </summary>
        private byte alpha = 0;

        public bool Dead = false;

        private Texture2D head;

        private Vector2 position;
        private Rectangle bounds;
        private float verticalVelocity = 0f;
        private Random r = new Random();

        /// <summary>
        /// Whether the current attack has already connected, so the hit cue plays once per attack
        /// instead of on every overlapping call; cleared when attackTime reaches 0.
        /// </summary>
        private bool wasHitting = false;
        /// <summary>
        /// Update calls left before HandleInput stops the rumble started by a hit.
        /// </summary>
        private float vibrationTime = 0;

        public Player(ScreenManager manager, float healthRecoveryRate)
        {
            this.manager = manager;
            head = manager.Head;
            // Spawns at the horizontal centre on the top edge; gravity in HandleInput then drops
            // the figure to the floor.
            position = new Vector2(manager.ScreenBounds.Width / 2, 0);
            this.healthRecoveryRate = healthRecoveryRate;
            // Starting lastHP at HP keeps the first Update from registering a hit.
            lastHP = HP;
        }

        public void Update()
        {
            // Movement in HandleInput can push the figure past either edge; this pulls it back on
            // the next Update.
            position.X = MathHelper.Clamp(position.X, 0, manager.ScreenBounds.Width);

            if (HP < 100 && !Dead)
            {
                // Recovery accumulates fractionally and converts to one whole point at a time;
                // resetting to 0 discards any surplus above 1.
                healthRecovery += healthRecoveryRate;
                if (healthRecovery >= 1)
                {
                    HP++;
                    healthRecovery = 0;
                }
            }

            // Regeneration above only raises HP, so only damage restarts the flash. Otherwise
            // hitTime keeps falling below 0, and Draw only checks for a positive value.
            if (HP < lastHP)
                hitTime = 1;
            else
                hitTime -= 0.1f;

            if (HP <= 0)
            {
                Dead = true;
                // Fades out first, and only once fully transparent moves the figure to a fixed
                // coordinate far outside the screen so it no longer overlaps anything.
                if (alpha > 0)
                    alpha -= 15;
                else
                {
                    position = new Vector2(-124035, -3.241984e+11f);
                }
            }
            else
            {
                // Regeneration is skipped while Dead, so this respawn happens only when health is
                // raised from outside, through the Health setter or SetData; alpha then fades back
                // in.
                if(Dead)
                    position = new Vector2(manager.ScreenBounds.Width / 2, 0);
                Dead = false;
            }
            if (!Dead && alpha < 255)
                alpha += 15;

            if (vibrationTime > 0)
                vibrationTime--;

            // Recorded last, after any regeneration point, so the next call compares against this
            // call's final value.
            lastHP = HP;
        }

        public void SetData(int health, bool attacking, Vector2 position, float leftArmRotation, float rightArmRotation, float leftLegRotation, float rightLegRotation, Vector4 color)
        {
            // Overwrites local state with received values. The attack flag becomes an attackTime
            // of 1 or 0, so the remote attack's length is not reproduced.
            HP = health;
            attackTime = attacking ? 1 : 0;
            this.position = position;
            this.leftArmRotation = leftArmRotation;
            this.rightArmRotation = rightArmRotation;
            this.leftLegRotation = leftLegRotation;
            this.rightLegRotation = rightLegRotation;
            // Draw later replaces the alpha of this colour with this instance's own fade value.
            this.Color = new Color(color);
        }

        public void SendData(Microsoft.Xna.Framework.Net.LocalNetworkGamer gamer)
        {
            Microsoft.Xna.Framework.Net.PacketWriter writer = new Microsoft.Xna.Framework.Net.PacketWriter();
            // A leading true precedes the payload; after it, the fields follow SetData's parameter
            // order, which a reader must match.
            writer.Write(true);
            writer.Write(HP);
            writer.Write(attackTime > 0);
            writer.Write(position);
            writer.Write(leftArmRotation);
            writer.Write(rightArmRotation);
            writer.Write(leftLegRotation);
            writer.Write(rightLegRotation);
            writer.Write(color.ToVector4());
            // Reliable delivery, so each packet arrives.
            gamer.SendData(writer, Microsoft.Xna.Framework.Net.SendDataOptions.Reliable);
        }

        public void HandleInput(InputState input, IList<Enemy> enemies, IList<Player> players, int playerIndex)
        {
            // Flags set during this call that choose the jump, bounce or stand animation at the
            // end.
            bool moving = false;
            bool falling = false;
            bool jumping = false;
            // The keyboard always comes from slot 0 while the gamepad uses playerIndex - 1, so
            // playerIndex is 1-based.
            KeyboardState keyboard = input.CurrentKeyboardStates[0];
            GamePadState gamepad = input.CurrentGamePadStates[playerIndex - 1];
            GamePadState lastGamePad = input.LastGamePadStates[playerIndex - 1];
            PlayerIndex controller = PlayerIndex.One;
            // Maps the same index to the controller used for vibration; values outside 1 to 4
            // leave PlayerIndex.One.
            switch (playerIndex)
            {
                case 1:
                    controller = PlayerIndex.One;
                    break;
                case 2:
                    controller = PlayerIndex.Two;
                    break;
                case 3:
                    controller = PlayerIndex.Three;
                    break;
                case 4:
                    controller = PlayerIndex.Four;
                    break;
            }

            // set the vertical velocity based on whether or not you have
            // a platform under you.
            if (position.Y < manager.ScreenBounds.Height && verticalVelocity <= 1f)
            {
                // SmoothStep with 0.2 moves about 10.4% of the way toward -5 each call, so from 0
                // the velocity becomes about -0.52 and falls speed up toward -5.
                falling = true;
                AnimateFall();
                // the player should be accelerating based upon a constant gravity,
                // and gravity does not change if no platform is touched on this frame,
                // or gravity is constant regardless of it you are touching a platform.
                verticalVelocity = MathHelper.SmoothStep(verticalVelocity, -5f, 0.2f);
            }

            // detect controller
            if (gamepad.IsConnected)
            {
                float move = gamepad.ThumbSticks.Left.X;
                // Holding an arrow key cancels the thumbstick, so the keyboard blocks below alone
                // drive movement.
                if (keyboard.IsKeyDown(Keys.Left) || keyboard.IsKeyDown(Keys.Right))
                    move = 0;

                if (move != 0f)
                {
                    position.X += move * speed;
                    // Stride animation runs only at rest vertically; in the air the fall and jump
                    // poses take over.
                    if (verticalVelocity == 0)
                        AnimateMotion(move > 0, Math.Abs(move));
                    moving = true;
                }
                else
                {
                    // With the default bindings, the D-pad is skipped while the matching arrow key
                    // is held, otherwise both would add speed on the same call.
                    if (gamepad.IsButtonDown(Buttons.DPadLeft) && !keyboard.IsKeyDown(Keys.Left))
                    {
                        position.X -= speed;
                        if (verticalVelocity == 0)
                            AnimateMotion(false, 1);
                        moving = true;
                    }
                    if (gamepad.IsButtonDown(Buttons.DPadRight) && !keyboard.IsKeyDown(Keys.Right))
                    {
                        position.X += speed;
                        if (verticalVelocity == 0)
                            AnimateMotion(true, 1);
                        moving = true;
                    }
                }
                // Needs a fresh press of X and no attack in progress; lasts 10 calls instead of
                // maxAttackTime.
                if (gamepad.IsButtonDown(Buttons.X) && lastGamePad.IsButtonUp(Buttons.X) && attackTime == 0)
                {
                    attackTime = 10;
                }
                // Launches at 16, far above the keyboard jump of 6, and only from rest.
                if (gamepad.IsButtonDown(Buttons.A) && !falling)
                {
                    if (verticalVelocity == 0)
                    {
                        jumping = true;
                        verticalVelocity = 16;
                    }
                }
            }

            // move left
            if (keyboard.IsKeyDown(moveLeft))
            {
                position.X -= speed;
                if (verticalVelocity == 0)
                    AnimateMotion(false, 1);
                moving = true;
            }

            // move right
            if (keyboard.IsKeyDown(moveRight))
            {
                position.X += speed;
                if (verticalVelocity == 0)
                    AnimateMotion(true, 1);
                moving = true;
            }

            // attack
            if (input.IsNewKeyPress(attack) && attackTime == 0)
            {
                // Keyboard attacks last maxAttackTime, 15 calls.
                attackTime = maxAttackTime;
            }
            if (attackTime == 0)
                wasHitting = false;

            // vibration
            if (vibrationTime <= 0)
                GamePad.SetVibration(controller, 0f, 0f);

            // hit
            if (attackTime > 0)
            {
                // Every call of an active attack subtracts power from each overlapping target.
                // With power 5, an enemy overlapping for all 15 calls of a keyboard attack loses
                // 75 health.
                AnimateAttack();
                attackTime--;

                if (enemies != null)
                {
                    foreach (Enemy enemy in enemies)
                    {
                        if (enemy.Bounds.Intersects(this.bounds))
                        {
                            // Score counts only the hit that takes health from above 0 to 0 or
                            // below, so further hits on a dead target add nothing.
                            bool wasAlive = enemy.Health > 0;
                            enemy.Health -= power;
                            if (!wasHitting)
                                Sound.PlayCue("Hit");
                            // Light rumble on the right motor, stopped by the check above once
                            // vibrationTime has run down in Update.
                            GamePad.SetVibration(controller, 0f, 0.25f);
                            vibrationTime = 2f;
                            wasHitting = true;

                            if (enemy.Health <= 0 && wasAlive)
                                score++;
                        }
                    }
                }
                if (players != null)
                {
                    foreach (Player player in players)
                    {
                        // Players are damaged and scored exactly like enemies.
                        if (player.Bounds.Intersects(this.bounds))
                        {
                            bool wasAlive = player.Health > 0;
                            player.Health -= power;
                            if (!wasHitting)
                                Sound.PlayCue("Hit");
                            GamePad.SetVibration(controller, 0f, 0.25f);
                            vibrationTime = 2f;
                            wasHitting = true;

                            if (player.Health <= 0 && wasAlive)
                                score++;
                        }
                    }
                }
            }

            // jump
            if (keyboard.IsKeyDown(jump) && !falling)
            {
                // The keyboard jump also requires a positive bounce.
                if (verticalVelocity == 0 && bounce > 0f)
                {
                    jumping = true;
                    verticalVelocity = 6;
                }
            }

            // apply velocity
            if (verticalVelocity != 0)
            {
                // Y grows downward on screen and is reduced by the velocity, so positive velocity
                // means rising.
                if (verticalVelocity > 0)
                    jumping = true;
                else
                    falling = true;
                position.Y -= verticalVelocity;


                // detect bounds
                if (verticalVelocity < 0 && position.Y > manager.ScreenBounds.Height)
                {
                    // Landing happens only while moving down: clamp to the floor at screen height
                    // and stop.
                    verticalVelocity = 0f;
                    position.Y = manager.ScreenBounds.Height;
                }
            }

            // Several Animate methods can run in one call, each easing the same limb angles
            // further.
            if (jumping)
                AnimateJump();

            if (!falling && !jumping)
                AnimateBounce();

            if ((!moving && !falling) && !jumping)
                AnimateStand();

            if (!falling)
            {
                // SmoothStep with 0.175 moves about 8.1% toward 0, so a jump of 16 becomes about
                // 14.7 on the next call. While rising, this acts as gravity until the velocity is
                // at most 1, and then the fall branch at the top takes over.
                verticalVelocity = MathHelper.SmoothStep(verticalVelocity, 0f, 0.175f);
                bounce = MathHelper.SmoothStep(bounce, 0f, 0.1f);
            }

            // The jump and stride checks need exactly 0; Math.Round makes any magnitude up to 0.5
            // snap to it.
            if (Math.Round(verticalVelocity) == 0)
                verticalVelocity = 0;
        }

        /// <summary>
        /// Swings both arms quickly (0.4) toward -PiOver4. The legs tuck toward PiOver4 only while
        /// airborne, so a ground attack keeps its stride.
        /// </summary>
        private void AnimateAttack()
        {
            leftArmRotation = MathHelper.SmoothStep(leftArmRotation, -MathHelper.PiOver4, 0.4f);
            rightArmRotation = MathHelper.SmoothStep(rightArmRotation, -MathHelper.PiOver4, 0.4f);
            if (verticalVelocity != 0)
            {
                leftLegRotation = MathHelper.SmoothStep(leftLegRotation, MathHelper.PiOver4, 0.4f);
                rightLegRotation = MathHelper.SmoothStep(rightLegRotation, MathHelper.PiOver4, 0.4f);
            }
        }

        /// <summary>
        /// Wrapping first lets stride angles that grew without bound ease from an equivalent value
        /// within one turn.
        /// </summary>
        private void AnimateFall()
        {
            leftArmRotation = MathHelper.SmoothStep(WrapAngle(leftArmRotation), -MathHelper.PiOver4, 0.15f);
            rightArmRotation = MathHelper.SmoothStep(WrapAngle(rightArmRotation), -MathHelper.PiOver4, 0.15f);
            leftLegRotation = MathHelper.SmoothStep(WrapAngle(leftLegRotation), -MathHelper.PiOver4, 0.15f);
            rightLegRotation = MathHelper.SmoothStep(WrapAngle(rightLegRotation), -MathHelper.PiOver4, 0.15f);
        }

        /// <summary>
        /// Reaching pose, with every limb easing toward 3 * PiOver4.
        /// </summary>
        private void AnimateJump()
        {
            leftArmRotation = MathHelper.SmoothStep(WrapAngle(leftArmRotation), 3 * MathHelper.PiOver4, 0.15f);
            rightArmRotation = MathHelper.SmoothStep(WrapAngle(rightArmRotation), 3 * MathHelper.PiOver4, 0.15f);
            leftLegRotation = MathHelper.SmoothStep(WrapAngle(leftLegRotation), 3 * MathHelper.PiOver4, 0.15f);
            rightLegRotation = MathHelper.SmoothStep(WrapAngle(rightLegRotation), 3 * MathHelper.PiOver4, 0.15f);
        }

        /// <summary>
        /// Walk cycle: the left leg turns continuously by speed / 10 times amount, 0.25 per call at
        /// full input, while the right leg eases halfway toward its mirror so the legs scissor. The
        /// left angle is not wrapped here; the other Animate methods wrap it. Arms ease toward
        /// bounce / 100, close to horizontal.
        /// </summary>
        private void AnimateMotion(bool right, float amount)
        {
            if (right)
            {
                leftLegRotation -= (speed / 10f) * amount;
                rightLegRotation = MathHelper.SmoothStep(rightLegRotation, -leftLegRotation, 0.5f);
            }
            else
            {
                leftLegRotation += (speed / 10f) * amount;
                rightLegRotation = MathHelper.SmoothStep(rightLegRotation, -leftLegRotation, 0.5f);
            }
            leftArmRotation = MathHelper.SmoothStep(WrapAngle(leftArmRotation), bounce / 100f, 0.2f);
            rightArmRotation = MathHelper.SmoothStep(WrapAngle(rightArmRotation), bounce / 100f, 0.2f);
        }

        /// <summary>
        /// Returns every limb to the PiOver4 rest pose.
        /// </summary>
        private void AnimateStand()
        {
            leftLegRotation = MathHelper.SmoothStep(WrapAngle(leftLegRotation), MathHelper.PiOver4, 0.2f);
            rightLegRotation = MathHelper.SmoothStep(WrapAngle(rightLegRotation), MathHelper.PiOver4, 0.2f);
            leftArmRotation = MathHelper.SmoothStep(WrapAngle(leftArmRotation), MathHelper.PiOver4, 0.2f);
            rightArmRotation = MathHelper.SmoothStep(WrapAngle(rightArmRotation), MathHelper.PiOver4, 0.2f);
        }

        /// <summary>
        /// Lifts the body by the larger foot drop, sin(angle) * legLength, never below 0. At
        /// PiOver4 this is about 14.14, which cancels the foot offset in Draw so the feet rest at
        /// position.Y.
        /// </summary>
        private void AnimateBounce()
        {
            float leftHeight = (float)Math.Sin(leftLegRotation);
            float rightHeight = (float)Math.Sin(rightLegRotation);
            float groundHeight = 0;
            bounce = MathHelper.SmoothStep(bounce, Math.Max(Math.Max(leftHeight, rightHeight) * legLength, groundHeight), 0.25f);
        }

        /// <summary>
        /// Shifts by whole turns into -Pi..Pi; for example, 4 becomes about -2.28.
        /// </summary>
        float WrapAngle(float radians)
        {
            while (radians < -MathHelper.Pi)
            {
                radians += MathHelper.TwoPi;
            }
            while (radians > MathHelper.Pi)
            {
                radians -= MathHelper.TwoPi;
            }
            return radians;
        }

        /// <summary>
        /// Builds limb endpoints relative to a body origin, offsets them by position and the screen
        /// origin, and refreshes Bounds before drawing.
        /// </summary>
        public void Draw()
        {
            PrimitiveBatch primitiveBatch = manager.PrimitiveBatch;
            SpriteBatch spriteBatch = manager.SpriteBatch;

            Vector2 legHip = new Vector2(0, -legLength); // where the legs stick out
            Vector2 neck = new Vector2(0, legHip.Y - bodyLength); // where the head it 20 units up
            Vector2 armPoint = new Vector2(0, neck.Y + 5); // where the arms originate 5 units below the neck
            Vector2 armFront = new Vector2((float)Math.Cos(leftArmRotation), (float)Math.Sin(leftArmRotation));
            // Left limbs negate X, so the same angle points them left while right limbs point
            // right; at PiOver4 the left hand sits at about (-14.1, -20.9).
            Vector2 leftHand = new Vector2(-armLength * armFront.X, armPoint.Y + (armFront.Y * armLength));
            Vector2 armBack = new Vector2((float)Math.Cos(rightArmRotation), (float)Math.Sin(rightArmRotation));
            Vector2 rightHand = new Vector2(armLength * armBack.X, armPoint.Y + (armBack.Y * armLength));
            Vector2 legFront = new Vector2((float)Math.Cos(leftLegRotation), (float)Math.Sin(leftLegRotation));
            Vector2 leftFoot = new Vector2(-legLength * legFront.X, legHip.Y + legFront.Y * legLength);
            Vector2 legBack = new Vector2((float)Math.Cos(rightLegRotation), (float)Math.Sin(rightLegRotation));
            Vector2 rightFoot = new Vector2(legLength * legBack.X, legHip.Y + legBack.Y * legLength);
            Vector2 headPosition = new Vector2(-head.Width / 2, (int)(neck.Y - head.Height));
            // The origin sits legLength below position, raised by bounce. With legs at PiOver4 a
            // foot's Y offset is -20 + 14.14, so feet land at position.Y + 20 - 14.14 - 20 + 14.14
            // = position.Y.
            Vector2 originPoint = new Vector2(position.X + manager.ScreenBounds.X, position.Y - bounce + legLength + manager.ScreenBounds.Y);


            // Alpha is overwritten on every draw, so the Color setter only controls RGB.
            color = new Color(color.R, color.G, color.B, alpha);

            // Spans from the left hand to the right hand and from the top of the head to the lower
            // foot, without the screen offset; at rest the width is about 28.
            bounds = new Rectangle((int)(leftHand.X + originPoint.X - manager.ScreenBounds.X), (int)(headPosition.Y + originPoint.Y - manager.ScreenBounds.Y),
                (int)(rightHand.X - leftHand.X), (int)(-headPosition.Y + Math.Max(leftFoot.Y, rightFoot.Y)));

            if (hitTime > 0)
            {
                spriteBatch.Begin();

                // The hit flash is centred on Bounds with a new random rotation each draw. Black
                // players get DimGray; others get half-bright RGB with hitTime as alpha, so the
                // flash fades.
                spriteBatch.Draw(manager.Bam, new Vector2(bounds.Center.X + manager.ScreenBounds.X, bounds.Center.Y + manager.ScreenBounds.Y),
                    null, color == Color.Black ? Color.DimGray : new Color(new Vector4((color.ToVector3() / 2f), hitTime)),
                    (float)r.NextDouble() * MathHelper.TwoPi,
                    new Vector2(manager.Bam.Width / 2, manager.Bam.Height / 2),
                    1f, SpriteEffects.None, 0f);

                spriteBatch.End();
            }

            // Each vertex pair is a separate segment: body, two arms, two legs; the body line is
            // trimmed one unit at each end.
            primitiveBatch.Begin(PrimitiveType.LineList);

            primitiveBatch.AddVertex(new Vector2(neck.X, neck.Y - 1) + originPoint, color);
            primitiveBatch.AddVertex(new Vector2(legHip.X, legHip.Y + 1) + originPoint, color);

            primitiveBatch.AddVertex(armPoint + originPoint, color); // left hand
            primitiveBatch.AddVertex(leftHand + originPoint, color);

            primitiveBatch.AddVertex(armPoint + originPoint, color); // right hand
            primitiveBatch.AddVertex(rightHand + originPoint, color);

            primitiveBatch.AddVertex(legHip + originPoint, color); // left foot
            primitiveBatch.AddVertex(leftFoot + originPoint, color);

            primitiveBatch.AddVertex(legHip + originPoint, color); // right foot
            primitiveBatch.AddVertex(rightFoot + originPoint, color);

            primitiveBatch.End();

            spriteBatch.Begin();

            // The head sits above the neck, centred horizontally, at an origin truncated to whole
            // pixels.
            spriteBatch.Draw(head, headPosition + new Vector2((int)originPoint.X, (int)originPoint.Y), color);

            spriteBatch.End();
        }
    }
}
