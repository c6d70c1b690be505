/*
 * Spawns particles each frame for explosions, smoke plumes, shot trails and fixed fire effects,
 * and applies stage-specific position resets to model_pos. The update methods scan parallel arrays
 * of show flags, positions and lifetimes, adding particles while a slot is active. A slot runs
 * until its accumulated milliseconds pass a threshold, then clears itself. RandomPointOnCircle and
 * RandomPoint jitter spawn points, both drawing from the shared random field.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Media;
using Microsoft.Xna.Framework.Input;
using Particles3DSample;

namespace ShadowMapping
{
    public partial class ShadowMappingGame : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Explode a bullet shell, by spewing out some explosion and smoke particles.
        /// </summary>
        void UpdateExplosions(GameTime gameTime)
        {
            // Elapsed frame time in milliseconds; each active slot's life grows by this amount, so
            // effect length is measured in time, not frames.
            float msec = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // This example uses a pretty crude method of creating explosion and smoke particles.
            // An emitter at the point of explosion just kind of sprays a bunch of particles
            // instantaneously.

            for (int loop = 0; loop < explosion_show.Length; loop++)
            {
                // A slot runs only when its show flag is set and its life is already above zero,
                // so whatever starts an explosion must seed a positive life, not just set the
                // flag.
                if (explosion_show[loop] && explosion_life[loop] > 0.0F)
                {
                    // Emit new explosion particle.
                    explosionParticles.AddParticle(explosion_pos[loop], new Vector3(0, 30, 0));
                    explosion_life[loop] += msec;
                    // Smoke joins the explosion once more than 50 ms have built up; at about 16.7
                    // ms per frame that is roughly the fourth frame.
                    if (explosion_life[loop] > 50.0F)
                    {
                        smokePlumeParticles.AddParticle(explosion_pos[loop] + RandomPointOnCircle(), Vector3.Zero);
                    }
                    // Past 150 ms the slot is reset to hidden with zero life, so it stays idle
                    // until it is seeded again.
                    if (explosion_life[loop] > 150.0F)
                    {
                        explosion_show[loop] = false;
                        explosion_life[loop] = 0.0F;
                    }
                }
            }
        }

        /// <summary>
        /// Helper for updating the list of active projectiles.
        /// </summary>
        void UpdateProjectiles(GameTime gameTime)
        {
            int i = 0;

            // Count is read again on every pass, because removal shortens the list while it is
            // being walked.
            while (i < projectiles.Count)
            {
                // After RemoveAt, i is not advanced, so the item that moved down into slot i is
                // checked on the next pass instead of being skipped.
                if (!projectiles[i].Update(gameTime))
                {
                    // Remove projectiles at the end of their life.
                    projectiles.RemoveAt(i);
                }
                else
                {
                    // Advance to next projectile.
                    i++;
                }
            }
        }

        void UpdateSmokePlume(GameTime gameTime)
        {
            float msec = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            for (int loop = 0; loop < smoke_show.Length; loop++)
            {
                // Like the explosion slots, a smoke slot needs a positive seeded life as well as
                // its flag before it emits.
                if (smoke_show[loop] && smoke_life[loop] > 0.0F)
                {
                    smoke_life[loop] += msec;
                    smokePlumeParticles.AddParticle(smoke_pos[loop] + RandomPointOnCircle(), Vector3.Zero);
                    // After more than 200 ms the slot is cleared to hidden with zero life.
                    if (smoke_life[loop] > 200.0F)
                    {
                        smoke_show[loop] = false;
                        smoke_life[loop] = 0.0F;
                    }
                }
            }
        }

        void UpdateShootSmoke()
        {
            for (int loop = 0; loop < tama_show.Length; loop++)
            {
                if (tama_show[loop])
                {
                    // Trail particles are added with zero velocity at each shown tama position.
                    shootsmokeParticles.AddParticle(tama_pos[loop], new Vector3(0,0,0));
                }
            }
        }

        void UpdateShootSmoke2()
        {
            for (int loop = 0; loop < tama_show.Length; loop++)
            {
                if (tama_show[loop])
                {
                    // Each tama trail particle takes a velocity of tama_muki scaled by 30.
                    shootsmokeParticles.AddParticle(tama_pos[loop], tama_muki[loop]*30.0F);
                }
            }
            for (int loop = 0; loop < teki_tama_show.Length; loop++)
            {
                if (teki_tama_show[loop])
                {
                    // The -30 factor gives these particles a velocity opposite to teki_tama_muki.
                    shootsmokeParticles.AddParticle(teki_tama_pos[loop], teki_tama_muki[loop] * -30.0F);
                }
            }
        }

        void UpdateFire()
        {
			if(main_screen)
			{
				if(shohin[0]!=99)
				{
					// The pair at ±30 along cameraRight move toward the centre (velocity ∓20 along
					// cameraRight) with a slight rise, so they face the viewer from either side.
					fireParticles.AddParticle(new Vector3(shonin_pos.X,35,shonin_pos.Z) + cameraRight * -30, cameraRight * 20 + new Vector3(0, 5, 0));//ラッパの火（横から）
					fireParticles.AddParticle(new Vector3(shonin_pos.X,35,shonin_pos.Z) + cameraRight * 30, cameraRight * -20 + new Vector3(0, 5, 0));//ラッパの火（横から）
					fireParticles.AddParticle(new Vector3(shonin_pos.X,50,shonin_pos.Z),new Vector3(0,-10,0));
					fireParticles.AddParticle(new Vector3(shonin_pos.X,40,shonin_pos.Z),new Vector3(0,-10,0));
					fireParticles.AddParticle(new Vector3(shonin_pos.X,30,shonin_pos.Z),new Vector3(0,10,0));
					fireParticles.AddParticle(new Vector3(shonin_pos.X,20,shonin_pos.Z),new Vector3(0,10,0));
					fireParticles.AddParticle(new Vector3(shonin_pos.X,10,shonin_pos.Z),new Vector3(0,10,0));

					shootsmoke2Particles.AddParticle(new Vector3(shonin_pos.X,60,shonin_pos.Z),new Vector3(0,0,0));
				}

				//パイプにジョイントしたらガス発生(左)
				if(stage==14 && ivtfg[54]==1 && model_pos.X<-26 && model_pos.Z>10 && model_pos.Z<141)
				{
					// Setting 2 here also keeps the later ivtfg[54]==1 block from running in this
					// same frame.
					ivtfg[54]=2;
				}

				//シャッター（左）
				if(stage==7 && ivtfg[54]<3)
				{
					// The spawn X and Z fall from base-40 to base+39; Y stays at base because
					// RandomPoint's middle range is 0, and Random.Next(0) returns 0.
					smokePlumeParticles.AddParticle(new Vector3(-210,-10,247)+new Vector3(-40,0,-40)+RandomPoint(80,0,80), new Vector3(0, 20, 0));
					if(model_pos.X<-220)
					{
						// Crossing the threshold moves model_pos to a fixed position, the same
						// pattern as the stage 11 and 14 blocks below.
						model_pos=new Vector3(143,0,247);
					}
				}

				//シャッター（下）
				if(stage==11 && model_pos.Z<227 && ivtfg[54]<3)
				{
					smokePlumeParticles.AddParticle(new Vector3(60,-10,85)+new Vector3(-40,0,-40)+RandomPoint(80,0,80), new Vector3(0, 20, 0));
					if(model_pos.Z<83)
					{
						model_pos=new Vector3(-135,0,382);
					}
				}

				//シャッター（右）
				if(stage==14 && ivtfg[54]==1)
				{
					smokePlumeParticles.AddParticle(new Vector3(280,-10,-200)+new Vector3(-40,0,-40)+RandomPoint(80,0,80), new Vector3(0, 20, 0));
					smokePlumeParticles.AddParticle(new Vector3(330,-10,-200)+new Vector3(-40,0,-40)+RandomPoint(80,0,80), new Vector3(0, 20, 0));
					if(model_pos.Z>-200)
					{
						model_pos=new Vector3(219,0,-437);
					}
				}

				//シャッター（右の右パターン）
				if(stage==14 && ivtfg[54]==0 && model_pos.Z>-255 && model_pos.Z<282 && ivtfg[51]==1 && ivtfg[52]==3 && ivtfg[53]==2)
				{
					smokePlumeParticles.AddParticle(new Vector3(103,-10,65)+new Vector3(-40,0,-40)+RandomPoint(80,0,80), new Vector3(0, 20, 0));
					if(model_pos.X>-26 && model_pos.X<110 && model_pos.Z>10 && model_pos.Z<141)
					{
						// Only X is replaced here, so the model keeps its Y and Z.
						model_pos.X=347;
					}
				}
			}
        }

        Vector3 RandomPointOnCircle()
        {
            const float radius = 30;
            const float height = 40;

            // The angle is uniform over a full turn, 0 to 2π radians.
            double angle = random.NextDouble() * Math.PI * 2;

            float x = (float)Math.Cos(angle);
            float y = (float)Math.Sin(angle);

            // The point lies on a radius-30 circle in the XY plane lifted by 40, so Y runs from 10
            // to 70 and Z is always 0.
            return new Vector3(x * radius, y * radius + height, 0);
        }

        Vector3 RandomPoint(int haniX,int haniY,int haniZ)
        {
            // Random.Next(n) gives an integer from 0 to n-1, so every component is a whole number.
            float x = random.Next(haniX);
            float y = random.Next(haniY);
            float z = random.Next(haniZ);

            return new Vector3(x,y,z);
        }

    }
}
