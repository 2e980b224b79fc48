/*
 * Simulates and draws a stick-figure fighter. Each frame HandleInput picks and chases a target,
 * jumps, and throws random punches, Update turns health drops into a hit flash and fades the
 * figure in or out, and Draw renders limbs and head while recomputing Bounds. Because Bounds
 * changes only in Draw, hit tests see the box from the last draw. Targets are the nearest living
 * player and, when an enemy list is passed, the nearest living enemy, re-checked every 100
 * HandleInput calls or sooner when the target dies. SetData and WriteData move the same state
 * through network packets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Doodleman.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Net;
using Microsoft.Xna.Framework.GamerServices;

namespace Doodleman.Framework
{
    class Enemy
    {
        ScreenManager manager = null;

        /// <summary>
        /// The position of this Enemy
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }
        private Vector2 position = Vector2.Zero;

        /// <summary>
        /// The current Color of this Enemy
        /// </summary>
        public Color Color
        {
            get { return color; }
            set { color = value; }
        }
        private Color color = Color.Red;

        /// <summary>
        /// The health this Enemy has
        /// </summary>
        public double Health
        {
            get { return HP; }
            set { HP = value; }
        }
        /// <summary>
        /// Starting health; lastHP holds the value from the end of the previous Update, and a drop
        /// below it marks a hit.
        /// </summary>
        private double HP = 5;
        private double lastHP = 0;

        /// <summary>
        /// Used for hit detection
        /// </summary>
        public double LastHealth
        {
            get { return lastHP; }
            protected set { lastHP = value; }
        }
        
        /// <summary>
        /// Used for hit detection
        /// </summary>
        public Rectangle Bounds
        {
            get { return bounds; }
        }
        private Rectangle bounds = new Rectangle();

        /// <summary>
        /// The power of the punch the Enemy throws
        /// </summary>
        public int Power
        {
            get { return power; }
            set { power = value; }
        }
        private int power = 3;

        /// <summary>
        /// vertical velocity for jumping a falling
        /// </summary>
        private float verticalVelocity = 0f;

        private bool canAttack = true;
        private bool attackedLastTime = false;

        /// <summary>
        /// attackTime counts the frames left in a swing (10 when one starts); hitTime is set to 1
        /// on a hit and falls by 0.1 per Update, and Bam is drawn while it is above zero.
        /// </summary>
        private float attackTime = 0f, hitTime = 0f;
        private float armLength = 20, legLength = 20, bodyLength = 20;

        /// <summary>
        /// A universal measurement for all body parts
        /// </summary>
        public float BodySize
        {
            get { return bodyLength; }
            // Reading returns bodyLength only; writing sets all three lengths, which scale reach,
            // jump range, drawn size and Bounds.
            set { bodyLength = value; armLength = value; legLength = value; }
        }
        /// <summary>
        /// Fade level; it moves in steps of 15, and 17 steps cover 0 to 255 exactly, so the fade
        /// lands on both ends.
        /// </summary>
        private byte alpha = 0;

        private float leftArmRotation = MathHelper.PiOver4, rightArmRotation = MathHelper.PiOver4, leftLegRotation = MathHelper.PiOver4, rightLegRotation = MathHelper.PiOver4;

        /// <summary>
        /// The rotation of the left arm
        /// </summary>
        public float LeftArmRotation
        {
            get { return leftArmRotation; }
            set { leftArmRotation = value; }
        }

        /// <summary>
        /// The rotatoin of the right arm
        /// </summary>
        public float RightArmRotation
        {
            get { return rightArmRotation; }
            set { rightArmRotation = value; }
        }

        /// <summary>
        /// The rotation of the left leg
        /// </summary>
        public float LeftLegRotation
        {
            get { return leftLegRotation; }
            set { leftLegRotation = value; }
        }

        /// <summary>
        /// The rotation of the right leg
        /// </summary>
        public float RightLegRotation
        {
            get { return rightLegRotation; }
            set { rightLegRotation = value; }
        }

        private Texture2D head = null;
        /// <summary>
        /// The enemy's head texture
        /// </summary>
        public Texture2D Head
        {
            get { return head; }
            set { head = value; }
        }

        private int score = 0;
        /// <summary>
        /// The amount of score the player receives for killing this enemy
        /// </summary>
        public int Score
        {
            get { return score; }
            set { score = value; }
        }

        private float speed = 1.5f;
        /// <summary>
        /// How fast the enemy moves across the screen
        /// </summary>
        public float Speed
        {
            get { return speed; }
            set { speed = value; }
        }
        private Random r = null;

        /// <summary>
        /// Fall Rate. Change to make the enemy float like a leaf (or an astral projection)
        /// </summary>
        public float FallRate
        {
            get { return fallRate; }
            set { fallRate = value; }
        }
        /// <summary>
        /// bounce is the vertical lift from the leg swing: Draw subtracts it from the feet and
        /// AnimateMotion tilts the arms by a hundredth of it.
        /// </summary>
        private float fallRate = .2f, bounce = 0f;

        /// <summary>
        /// -One marks "no target yet"; the player loop checks target.Y &gt;= 0 to tell a real
        /// target from it.
        /// </summary>
        private Vector2 target = -Vector2.One;
        /// <summary>
        /// Counts down once per HandleInput; at zero or below the targets are chosen again and it
        /// resets to 100.
        /// </summary>
        private float targetCheckTime = 0f;
        private bool targetIsPlayer = true;
        private int targetIndex = 0;

        /// <summary>
        /// Set when the fade-out reaches alpha 0; cleared by Update once health is above zero
        /// again.
        /// </summary>
        public bool Dead = false;

        public Enemy(ScreenManager manager)
        {
            this.manager = manager;

            Head = manager.Head;
            r = new Random();
            // Spawns at a random x across the screen width, at y 0.
            position = new Vector2(r.Next(0, manager.ScreenBounds.Width), 0);

            LastHealth = HP;
        }

        public void Update()
        {
            Update(true);
        }

        public void Update(bool clamp)
        {
            // A hit is detected only as a fall in health since the last Update, so health set
            // directly to a lower value also flashes.
            if (HP < LastHealth)
                hitTime = 1;
            else
                hitTime -= .1f;

            if (clamp) position.X = MathHelper.Clamp(position.X, 0, manager.ScreenBounds.Width);

            // Animation for Enemy death
            if (HP <= 0)
                AnimateDie();
            else
            {
                // Health above zero revives the figure and fades it back in by 15 per call.
                if (Dead)
                    Dead = false;
                if (alpha < 255)
                    alpha += 15;
            }

            LastHealth = HP;
        }

        public void HandleInput(IList<Player> players, IList<Enemy> enemies)
        {
            HandleInput(players, enemies, true);
        }

        /// <summary>
        /// Handle the movement of the enemy
        /// </summary>
        /// <param name="player">The player the enemy is targeting</param>
        public void HandleInput(IList<Player> players, IList<Enemy> enemies, bool floor)
        {
            // These flags record what happened this call so that one idle pose is chosen at the
            // end.
            bool moved = false;
            bool falling = false;
            bool jumping = false;

            // Target the closest target
            if (targetCheckTime <= 0)
            {
                // With several players the nearest living one wins; with one, players[0] is taken
                // whether or not it is dead.
                if (players != null)
                {
                    if (players.Count > 1)
                    {
                        for (int i = 0; i < players.Count; ++i)
                        {
                            Player player = players[i];

                            if (!player.Dead)
                            {
                                // The first living player replaces the sentinel; later ones win
                                // only when nearer, e.g. from (0,0) a player at (30,40), 50 away,
                                // replaces a target at (100,0).
                                if (target.Y >= 0)
                                {
                                    float distanceBetweenPlayerAndMe = Vector2.Distance(position, player.Position);
                                    float distanceBetweenPlayerAndTarget = Vector2.Distance(position, target);

                                    if (distanceBetweenPlayerAndTarget > distanceBetweenPlayerAndMe)
                                    {
                                        target = player.Position;
                                        targetIsPlayer = true;
                                        targetIndex = i;
                                    }
                                }
                                else
                                {
                                    target = player.Position;
                                    targetIsPlayer = true;
                                    targetIndex = i;
                                }
                            }
                        }
                    }
                    else
                    {
                        target = players[0].Position;
                        targetIsPlayer = true;
                        targetIndex = 0;
                    }
                }
                if (enemies != null)
                {
                    if (enemies.Count > 0)
                    {
                        for (int i = 0; i < enemies.Count; ++i)
                        {
                            Enemy enemy = enemies[i];

                            if (!enemy.Dead)
                            {
                                // Enemies compete with the chosen player on distance, so a nearer
                                // enemy takes over and targetIsPlayer becomes false.
                                if (target != Vector2.Zero)
                                {
                                    float distanceBetweenPlayerAndMe = Vector2.Distance(position, enemy.Position);
                                    float distanceBetweenPlayerAndTarget = Vector2.Distance(position, target);

                                    if (distanceBetweenPlayerAndTarget > distanceBetweenPlayerAndMe)
                                    {
                                        target = enemy.position;
                                        targetIsPlayer = false;
                                        targetIndex = i;
                                    }
                                }
                                else
                                    target = enemy.position;
                            }
                        }
                    }
                }

                targetCheckTime = 100;
            }
            targetCheckTime--;

            // Airborne unless at or below the floor line or rising faster than 1; with floor false
            // it always falls. Velocity eases toward -5, and because Y is reduced by velocity,
            // negative means downward.
            if (!(position.Y >= manager.ScreenBounds.Height || verticalVelocity > 1) || !floor)
            {
                falling = true;
                AnimateFall();
                verticalVelocity = MathHelper.SmoothStep(verticalVelocity, -5f, .2f);
            }

            // Moves only toward a real target farther than 1.5 body sizes, e.g. 30 px at size 20,
            // and not while falling unless an enemy list was given.
            if (target != Vector2.Zero && (!falling || enemies != null) && Vector2.Distance(position, target) >= BodySize * 1.5f)
            {
                int health = enemies == null ? 1 : 80;
                // Move to the target
                if (target.X <= position.X)
                {
                    // Health decides direction: above the threshold the figure closes in, at or
                    // below it moves away. With an enemy list the threshold is 80, so e.g. a Giant
                    // at 50 health backs off from its target.
                    float x = Health > health ? -speed : speed;
                    position.X += x;

                    if (verticalVelocity == 0)
                        AnimateMotion(x > 0);

                    moved = true;
                }
                // Not an else, so after a step that passes the target this branch can also run in
                // the same frame.
                if (target.X > position.X)
                {
                    float x = Health > health ? speed : -speed;
                    position.X += x;
                    
                    if(verticalVelocity == 0)
                        AnimateMotion(x > 0);
                    
                    moved = true;
                }

                // See the offset for MathHelper.SmoothStep (not sure why?)
                if (Vector2.Distance(target, position) <= BodySize * 1.5f)
                {
                    // Inside 1.5 body sizes the figure steps back up to one speed from the
                    // target's x, and if exactly level it is nudged by one speed so the two don't
                    // overlap.
                    position.X -= MathHelper.Clamp(target.X - position.X, -speed, speed);
                    if (position.X == target.X)
                        position.X += speed;
                }

                // Jumps at 6 only from rest when the target is higher (smaller Y) and within
                // armLength × 2 × speed, e.g. 20 × 2 × 1.5 = 60 px.
                if (target.Y < position.Y && !falling && Vector2.Distance(position, target) <= armLength * 2 * speed)
                {
                    if (verticalVelocity == 0)
                    {
                        jumping = true;
                        verticalVelocity = 6f;
                    }
                }

                // Re-reads the tracked target by index each frame, so the list order must not
                // change between calls; a dead target forces a re-check next call.
                if (targetIsPlayer)
                {
                    if (players[targetIndex].Health <= 0)
                        targetCheckTime = 0;
                    target = players[targetIndex].Position;
                }
                else
                {
                    if (enemies[targetIndex].Health <= 0)
                        targetCheckTime = 0;
                    target = enemies[targetIndex].position;
                }
            }

            // The soul purpose of the enemy, to KILL THE PLAYA
            if (Vector2.Distance(position, target) < BodySize * 2)
            {
                // Within two body sizes a swing can start: CreateOdds(1, 20) passes for rolls 0
                // and 1, so about one call in ten.
                if(attackTime == 0 && canAttack)
                {
                    if(CreateOdds(1,20))
                    {
                        attackTime = 10;
                        canAttack = false;
                    }
                }
            }
            // Do attack on player
            if (attackTime == 0)
                attackedLastTime = false;

            // canAttack stays false during a swing and is reset by the else branch only on a call
            // where attackTime is already zero, so a new swing can't begin on the call the old one
            // ends.
            if (attackTime > 0)
            {
                AnimateAttack();
                attackTime--;

                // Target player is in punching range
                if(players != null)
                {
                    foreach(Player p in players)
                    {
                        // attackedLastTime makes a swing hit at most one victim across both loops,
                        // using this figure's whole Bounds box against theirs.
                        if(p.Bounds.Intersects(bounds) && !Dead && !attackedLastTime)
                        {
                            bool was = p.Health > 0;
                            p.Health -= power;
                            Sound.PlayCue("Hit");
                            attackedLastTime = true;
                            // A hit that takes a living victim to zero or below scores one;
                            // hitting one already down forces a new target search.
                            if (p.Health <= 0 && was)
                                score++;
                            if (!was)
                                targetCheckTime = 0;
                        }
                    }
                }
                if(enemies != null)
                {
                    foreach(Enemy enemy in enemies)
                    {
                        if(enemy.Bounds.Intersects(bounds) && !Dead && !attackedLastTime)
                        {
                            bool was = enemy.Health > 0;
                            enemy.Health -= power;
                            Sound.PlayCue("Hit");
                            attackedLastTime = true;
                            if (enemy.Health <= 0 && was)
                                score++;
                            if (!was)
                                targetCheckTime = 0;
                        }
                    }
                }
            }
            else
                canAttack = true;

            // Handle falling and jumping
            if (verticalVelocity != 0)
            {
                // Positive velocity lifts the figure because Y is reduced by it.
                if (verticalVelocity > 0)
                    jumping = true;
                else
                    falling = true;
                position.Y -= verticalVelocity;
            }
            // Lands on the floor line at the screen height and stops vertical motion.
            if (verticalVelocity < 0 && position.Y > manager.ScreenBounds.Height && floor)
            {
                verticalVelocity = 0;
                position.Y = manager.ScreenBounds.Height;
            }

            if(jumping)
                AnimateJump();
            if(!falling && !jumping)
                AnimateBounce();
            if(!moved && !falling && !jumping)
                AnimateStand();
            // On the ground velocity eases toward zero by fallRate, and is snapped to exactly 0
            // once it rounds there, which the jump and walk-animation checks rely on.
            if(!falling)
                verticalVelocity = MathHelper.SmoothStep(verticalVelocity, 0, fallRate);
            if(Math.Round(verticalVelocity) == 0)
                verticalVelocity = 0;
        }

        /// <summary>
        /// Set the data of the Enemy
        /// </summary>
        /// <param name="health">How much health to set</param>
        /// <param name="attacking">Is the Enemy attacking?</param>
        /// <param name="position">The new position of this Enemy</param>
        /// <param name="leftArmRotation">The rotation of the left arm</param>
        /// <param name="rightArmRotation">The rotation of the right arm</param>
        /// <param name="leftLegRotation">The rotation of the left leg</param>
        /// <param name="rightLegRotation">The rotation of the right leg</param>
        /// <param name="color">the new color to make this Enemy</param>
        /// <param name="enemyType">1 is the Ninja, 2 is Giant</param>
        public void SetData(int health, bool attacking, Vector2 position, float leftArmRotation, float rightArmRotation, float leftLegRotation, float rightLegRotation, Vector4 color, int enemyType)
        {
            HP = health;
            // A remote figure marked as attacking gets one attack frame, so the next HandleInput
            // animates and can land one hit.
            attackTime = attacking ? 1 : 0;
            this.position = position;
            this.leftArmRotation = leftArmRotation;
            this.rightArmRotation = rightArmRotation;
            this.leftLegRotation = leftLegRotation;
            this.rightLegRotation = rightLegRotation;
            Color = new Color(color);

            // Type 1 and 2 replace stats and head; any other value keeps the current ones.
            if (enemyType == 1)
            {
                Speed = 5;
                Power = 2;
                FallRate = .15f;
                Head = manager.NinjaHead;
            }
            if (enemyType == 2)
            {
                Speed = .5f;
                Head = manager.GiantHead;
                BodySize = 50;
                Power = 25;
                // Health comes from the packet; 50 is only a new giant's starting health.
                Health = health;
            }
        }

        /// <summary>
        /// Writes all of the Enemy's data (for when using XBOX LIVE)
        /// </summary>
        /// <param name="writer">The PacketWriter</param>
        public void WriteData(PacketWriter writer)
        {
            // Field order must match the reader that feeds SetData; the enemy type is not written.
            writer.Write(HP);
            writer.Write(attackTime > 0);
            writer.Write(position);
            writer.Write(leftArmRotation);
            writer.Write(rightArmRotation);
            writer.Write(leftLegRotation);
            writer.Write(rightLegRotation);
            writer.Write(color.ToVector4());
        }

        public void HandleInput(Player player, Player player2)
        {
            // Wraps one or two players in a list; with no enemy list only players are targeted.
            List<Player> players = new List<Player>();
            players.Add(player);
            if (player2 != null)
                players.Add(player2);
            HandleInput(players);
        }

        /// <summary>
        /// Handle the movement of the enemy
        /// </summary>
        /// <param name="player">The player the enemy is targeting</param>
        public void HandleInput(IList<Player> players)
        {
            HandleInput(players, null);
        }

        /// <summary>
        /// Random chance to make the enemy attack (or else the enemies hit him all the time and it's not fun)
        /// </summary>
        /// <returns>Returns true if the roll passes</returns>
        private bool CreateOdds(int odds, int chances)
        {
            // A fresh Random is made on each call; Next(0, chances) returns 0 to chances - 1, and
            // the roll passes when it is at most odds.
            Random r = new Random();
            bool pass = false;
            if (!(r.Next(0, chances) > odds))
                pass = true;

            return pass;
        }

        private void AnimateAttack()
        {
            // Each pose method wraps the angles into −π..π and eases them a fraction of the way
            // toward fixed targets per call.
            leftArmRotation = MathHelper.SmoothStep(WrapAngle(leftArmRotation), -MathHelper.PiOver4, .5f);
            rightArmRotation = MathHelper.SmoothStep(WrapAngle(rightArmRotation), -MathHelper.PiOver4, .5f);
            leftLegRotation = MathHelper.SmoothStep(WrapAngle(leftLegRotation), MathHelper.PiOver4, .5f);
            rightLegRotation = MathHelper.SmoothStep(WrapAngle(rightLegRotation), MathHelper.PiOver4, .5f);
        }

        private void AnimateDie()
        {
            // Fades out by 15 per Update while health is at or below zero; Dead is set at alpha 0.
            alpha -= 15;
            if (alpha <= 0)
                Dead = true;
        }

        private void AnimateFall()
        {
            leftArmRotation = MathHelper.SmoothStep(WrapAngle(leftArmRotation), -MathHelper.PiOver4, .15f);
            rightArmRotation = MathHelper.SmoothStep(WrapAngle(rightArmRotation), -MathHelper.PiOver4, .15f);
            leftLegRotation = MathHelper.SmoothStep(WrapAngle(leftLegRotation), -MathHelper.PiOver4, .15f);
            rightLegRotation = MathHelper.SmoothStep(WrapAngle(rightLegRotation), -MathHelper.PiOver4, .15f);
        }

        private void AnimateJump()
        {
            leftArmRotation = MathHelper.SmoothStep(WrapAngle(leftArmRotation), MathHelper.PiOver4 / 2, .15f);
            rightArmRotation = MathHelper.SmoothStep(WrapAngle(rightArmRotation), MathHelper.PiOver4 / 2, .15f);
            leftLegRotation = MathHelper.SmoothStep(WrapAngle(leftLegRotation), MathHelper.PiOver4 / 2, .15f);
            rightLegRotation = MathHelper.SmoothStep(WrapAngle(rightLegRotation), MathHelper.PiOver2, .15f);
        }

        private void AnimateMotion(bool right)
        {
            if (right)
            {
                // The left leg turns by speed/10 per step without wrapping, and the right leg
                // eases toward its mirror angle to make a walking scissor.
                leftLegRotation -= speed / 10;

                rightLegRotation = MathHelper.SmoothStep(rightLegRotation, -leftLegRotation, .5f);
            }
            else
            {
                leftLegRotation += speed / 10;
                rightLegRotation = MathHelper.SmoothStep(rightLegRotation, -leftLegRotation, .5f);
            }

            leftArmRotation = MathHelper.SmoothStep(WrapAngle(leftArmRotation), bounce / 100, .2f);
            rightArmRotation = MathHelper.SmoothStep(WrapAngle(rightArmRotation), bounce / 100, .2f);
        }

        private void AnimateStand()
        {
            leftLegRotation = MathHelper.SmoothStep(WrapAngle(leftLegRotation), MathHelper.PiOver4, .2f);
            rightLegRotation = MathHelper.SmoothStep(WrapAngle(rightLegRotation), MathHelper.PiOver4, .2f);
            leftArmRotation = MathHelper.SmoothStep(WrapAngle(leftArmRotation), MathHelper.PiOver4, .2f);
            rightArmRotation = MathHelper.SmoothStep(WrapAngle(rightArmRotation), MathHelper.PiOver4, .2f);
        }

        private void AnimateBounce()
        {
            // bounce eases toward the higher leg's sine times legLength, never below 0; legs at
            // π/4 with length 20 aim at about 14.1.
            float sin1 = (float)Math.Sin(leftLegRotation);
            float sin2 = (float)Math.Sin(rightLegRotation);
            float low = 0;

            bounce = MathHelper.SmoothStep(bounce, Math.Max(Math.Max(sin1, sin2) * legLength, low), .25f);
        }

        private float WrapAngle(float radians)
        {
            // Brings an angle into −π..π by whole turns, e.g. 4 rad becomes about −2.28.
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
        /// Draw the body parts of the Enemy and its two hit points (used for hit detection)
        /// </summary>
        /// <param name="drawBam">True to draw bam when damage is recieved</param>
        public void Draw(bool drawBam)
        {
            PrimitiveBatch primitiveBatch = manager.PrimitiveBatch;
            SpriteBatch spriteBatch = manager.SpriteBatch;

            // Parts are placed relative to the feet point with Y growing downward: crotch one leg
            // length up, neck one body length above that, shoulder a quarter body below the neck;
            // left limbs negate cosine to mirror.
            Vector2 crotch = new Vector2(0, -legLength);
            Vector2 neck = new Vector2(0, crotch.Y - bodyLength);
            Vector2 shoulder = new Vector2(0, neck.Y + bodyLength / 4);
            Vector2 leftArm = new Vector2((float)Math.Cos(leftArmRotation), (float)Math.Sin(leftArmRotation));
            Vector2 endOfLeftArm = new Vector2(-armLength * leftArm.X, shoulder.Y + leftArm.Y * armLength);
            Vector2 rightArm = new Vector2((float)Math.Cos(rightArmRotation), (float)Math.Sin(rightArmRotation));
            Vector2 endOfRightArm = new Vector2(armLength * rightArm.X, shoulder.Y + rightArm.Y * armLength);
            Vector2 leftLeg = new Vector2((float)Math.Cos(leftLegRotation), (float)Math.Sin(leftLegRotation));
            Vector2 endOfLeftLeg = new Vector2(-legLength * leftLeg.X, crotch.Y + leftLeg.Y * legLength);
            Vector2 rightLeg = new Vector2((float)Math.Cos(rightLegRotation), (float)Math.Sin(rightLegRotation));
            Vector2 endOfRightLeg = new Vector2(legLength * rightLeg.X, crotch.Y + rightLeg.Y * legLength);
            Vector2 headPosition = new Vector2(-head.Width / 2, (int)(neck.Y - head.Height));

            // Adds the ScreenBounds origin and lifts by bounce, so the crotch sits at position.Y
            // minus bounce.
            Vector2 feet = new Vector2(position.X + manager.ScreenBounds.X, position.Y - bounce + legLength + manager.ScreenBounds.Y);

            color = new Color(color.R, color.G, color.B, alpha);

            // Box from left arm tip to right arm tip and from head top to the lower foot, kept
            // without the ScreenBounds origin; arms at π/4 and length 20 give width about 28.
            bounds = new Rectangle((int)(endOfLeftArm.X + feet.X - manager.ScreenBounds.X), (int)(headPosition.Y + feet.Y - manager.ScreenBounds.Y), (int)(endOfRightArm.X - endOfLeftArm.X), (int)(-headPosition.Y + Math.Max(endOfLeftLeg.Y, endOfRightLeg.Y)));

            if(drawBam && hitTime > 0)
            {
                spriteBatch.Begin();
                // Bam is centred on the box with a new random rotation each draw, tinted with half
                // the body colour faded by hitTime, or dim grey for a black figure.
                spriteBatch.Draw(manager.Bam, new Vector2(bounds.Center.X + manager.ScreenBounds.X, bounds.Center.Y + manager.ScreenBounds.Y), null, color == Color.Black ? Color.DimGray : new Color(new Vector4(color.ToVector3() / 2, hitTime)), (float)r.NextDouble() * MathHelper.TwoPi, new Vector2(manager.Bam.Width / 2, manager.Bam.Height / 2), 1, SpriteEffects.None, 0);
                spriteBatch.End();
            }

            // LineList takes vertex pairs: spine, two arms from the shoulder and two legs from the
            // crotch.
            primitiveBatch.Begin(PrimitiveType.LineList);
            primitiveBatch.AddVertex(new Vector2(neck.X, neck.Y - 1) + feet, color);
            primitiveBatch.AddVertex(new Vector2(crotch.X, crotch.Y + 1) + feet, color);
            primitiveBatch.AddVertex(shoulder + feet, color);
            primitiveBatch.AddVertex(endOfLeftArm + feet, color);
            primitiveBatch.AddVertex(shoulder + feet, color);
            primitiveBatch.AddVertex(endOfRightArm + feet, color);
            primitiveBatch.AddVertex(crotch + feet, color);
            primitiveBatch.AddVertex(endOfLeftLeg + feet, color);
            primitiveBatch.AddVertex(crotch + feet, color);
            primitiveBatch.AddVertex(endOfRightLeg + feet, color);
            primitiveBatch.End();

            spriteBatch.Begin();

            // The head is placed on whole-pixel feet coordinates.
            spriteBatch.Draw(head, headPosition + new Vector2((int)feet.X, (int)feet.Y), color);

            spriteBatch.End();
        }
    }
}
