/*
 * A hazard that drops from the top centre with a cosine sway, then waits and sweeps back and forth
 * along the bottom, hurting whatever it overlaps. Update drives both phases, HandleInput checks
 * the current frame's rectangle against players and enemies, and Draw flips that frame when facing
 * left, so all three rely on the same position, frame and right.
 */
using System;
using System.Collections.Generic;
using Doodleman.Screens;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Doodleman.Framework
{
		class Shkrigglynuft : Doodle
		{
				ScreenManager manager;
				Vector2 position;
				Texture2D[] frames = new Texture2D[3];
				int frame = 0;
				bool right = true;
				int attackRuns = 4;
				/// <summary>
				/// Counts down once per Update after landing, so sweeping starts only after 50
				/// updates.
				/// </summary>
				float delay = 50;
				float frameTransition = 1;
				Random random = new Random();

				public Shkrigglynuft(ScreenManager manager)
				{
						this.manager = manager;
						frames[0] = manager.Shkrigglynuft0;
						frames[1] = manager.Shkrigglynuft1;
						frames[2] = manager.Shkrigglynuft2;
						position = new Vector2(manager.ScreenBounds.Width / 2 - frames[0].Width / 2, 0);
						// CreateOdds(1, 2) is true only when random.Next(2) returns 0, giving an
						// even chance of starting to face right.
						right = CreateOdds(1, 2);
				}

				public override void Update()
				{
						if (position.Y >= manager.ScreenBounds.Height - frames[0].Height)
						{
								delay--;
								if (delay <= 0)
								{
										// Grows by 0.1 per sweep update and wraps from 3 back to
										// 1, so the truncated frame shows 1 for about ten updates,
										// then 2.
										frameTransition += .1f;
										if (frameTransition >= 3)
												frameTransition = 1;
										frame = (int)frameTransition;
										if (right)
										{
												position.X += 10;
												if (position.X >= manager.ScreenBounds.Width - frames[1].Width)
												{
														if (attackRuns > 0)
														{
																right = false;
																// Facing left, the sprite spans from X minus its
																// width to X, so setting X to the screen width keeps
																// it flush with the right edge.
																position.X = manager.ScreenBounds.Width;
														}
														// Each edge hit while attackRuns is still positive
														// costs one and reverses, so starting from 4 there
														// are four reversals before it drops below zero.
														attackRuns--;
												}
										}
										else
										{
												position.X -= 10;
												if (position.X <= frames[1].Width)
												{
														if (attackRuns > 0)
														{
																right = true;
																position.X = 0;
														}
														attackRuns--;
												}
										}
										// With the reversals used up, the sprite keeps its heading
										// until X reaches an edge, which ends it.
										if (attackRuns < 0)
												if (position.X >= manager.ScreenBounds.Width || position.X <= 0)
														Done = true;
								}
						}
						else
						{
								position.Y += 1;
								// Subtracting half the width when facing right and adding it when
								// facing left centres the sprite under either origin; the cosine
								// term sways it by up to 10 pixels.
								position.X = manager.ScreenBounds.Width / 2 - frames[frame].Width / 2 * (right ? 1 : -1) + (float)Math.Cos(position.Y / 10) * 10;
						}
				}
				public override void HandleInput(IList<Player> players, IList<Enemy> enemies)
				{
						Rectangle bounds = new Rectangle(right ? (int)position.X : (int)(position.X - frames[frame].Width), (int)position.Y, frames[frame].Width, frames[frame].Height);
						if (players != null)
								foreach (Player p in players)
										if (p.Bounds.Intersects(bounds))
												if (p.Health > 0)
												{
														// Applied on each call while they overlap, so a
														// target loses 100 per update until its health is no
														// longer above zero.
														p.Health -= 100;
														Sound.PlayCue("Hit");
												}
						if (enemies != null)
								foreach (Enemy e in enemies)
										if (e.Bounds.Intersects(bounds))
												if (e.Health > 0)
												{
														e.Health -= 100;
														Sound.PlayCue("Hit");
												}
						base.HandleInput(players, enemies);
				}
				public override void Draw()
				{
						SpriteBatch spriteBatch = manager.SpriteBatch;
						spriteBatch.Begin();
						Vector2 origin = new Vector2(right ? 0 : frames[frame].Width, 0);
						spriteBatch.Draw(frames[frame], position + manager.ScreenOffset, null, Color.White, 0, origin, 1, right ? SpriteEffects.None : SpriteEffects.FlipHorizontally, 0);
						spriteBatch.End();
						base.Draw();
				}
				bool CreateOdds(int odds, int chances)
				{
						bool output = false;
						if (random.Next(chances) < odds)
								output = true;
						return output;
				}
		}
}
