/*
 * Resolves collisions for one update by casting rays from model_pos and from each shown teki_pos
 * against every entry of models, then moving those positions along the normal of the nearest hit
 * triangle. The same locals (pickRay, distance, normal_s) are reset before each probe, and each
 * push is applied before the next probe is built, so later probes start from the corrected
 * position. The ground probe for model_pos drives model_gravity, jump_fg and the landing
 * animation. Probes also set camera_dis, exit and open_wait state, and on-screen prompt positions.
 * A final pass turns tama and teki_tama ray hits into explosion and storm slots.
 */
#region Using Statements

using System;
using System.IO.Compression;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SkinnedModel;

#endregion Using Statements

namespace ShadowMapping
{
    public partial class ShadowMappingGame : Microsoft.Xna.Framework.Game
    {

        /// <summary>
        /// Builds a Ray for each probe, asks RayIntersectsModel for a nullable hit distance and
        /// three triangle vertices, and keeps only hits under a per-probe limit. Among those hits
        /// it keeps the smallest distance. pickedModelName, pickedTriangle and test_cross_pos are
        /// shared by every probe, so after the call they describe the last probe that hit anything.
        /// </summary>
        private void UpdatePicking(GameTime gameTime)
        {
            // Elapsed time is in milliseconds, so every speed and gravity constant below is a rate
            // per millisecond. At about 60 updates per second, deltaTime is roughly 16.7.
            float deltaTime = (float)gameTime.ElapsedGameTime.TotalMilliseconds;
            // Local guard that lets only the first exit hit in each exit loop count. It also
            // decides near the end whether open_wait is cleared.
            bool get_exit_f = false;

            // Cleared on every call. Only the first exit loop sets it again, so it stays true only
            // for the update in which that forward probe touched an exit.
            fureta_exit = false;

            // Push rate along a hit normal, in units per millisecond. At deltaTime 16.7 each probe
            // that hits moves model_pos about 0.5 units. The value is reassigned per teki inside
            // the teki loop.
            float model_speed = 0.03f;
            float kabe_height = 0.0f;
            float teki_height = 0.0f;
            float model_ido = 0.0f;

            viewMatrix = view;

            Vector3 ray_pos;
            Vector3 ray_vec;
            Ray pickRay;

            float distance;
            bool insideBoundingSphere;
            Vector3 vertex1;
            Vector3 vertex2;
            Vector3 vertex3;
            Vector3 normal_s;

            // Forward probe: it starts 20 flatFront lengths behind model_pos and 15 units up, and
            // points along flatFront. If flatFront is unit length, the 40-unit limit below catches
            // surfaces up to about 20 units in front of model_pos. For example, a hit at distance
            // 30 lies 10 units ahead.
            ray_pos = model_pos - flatFront * 20.0f + new Vector3(0, 15, 0);
            ray_vec = flatFront;

            pickRay = new Ray(ray_pos, ray_vec);
            // Debug endpoints for drawing the probe: its start point, and the point 40 units along
            // the ray, matching the hit limit. The teki loop later writes the same fields.
            if (testmode1)
            {
                testmode1_vec = ray_pos + (ray_vec * 40.0f);
                testmode1_vecd = ray_pos;
            }

            // Look on each model's element that collides with ray
            // and track out if there is any collision
            pickedModelName = null;
            // distance starts at float.MaxValue so the first accepted hit always wins. normal_s
            // stays zero when nothing is hit, which makes the later push add nothing.
            distance = float.MaxValue;
            normal_s = Vector3.Zero;

            for (int modelNumber = 0; modelNumber < models.Length; modelNumber++)
            {
                float? intersectionDistance;

                intersectionDistance = RayIntersectsModel(pickRay, models[modelNumber], modelWorldTransforms[modelNumber], out insideBoundingSphere, out vertex1, out vertex2, out vertex3);
                // Every hit under 40 sets syototsu_shita, even one that is not the nearest.
                // Setting syototsu_shita_time to exactly 0.001f is what closes the gate on the
                // later side probes in this call.
                if (intersectionDistance != null && intersectionDistance < 40.0f)
                {
                    syototsu_shita = true;
                    syototsu_shita_time = 0.001f;
                    // Any collision here ends highspeed and plays se_highspeed_end once. Because
                    // highspeed is then zero, the exit check just below runs in the same call.
                    if (highspeed > 0.0f)
                    {
                        se_highspeed_end.Play(option_vol * 0.1f, 0.0f, 0.0f);
                        highspeed = 0;
                    }

                    // With several models hit, only the nearest sets the normal. For example, hits
                    // at 35 and 22 leave the normal of the triangle at 22.
                    if (intersectionDistance < distance)
                    {
                        distance = intersectionDistance.Value;

                        pickedModelName = ModelFilenames[modelNumber];

                        // Find out the plane of the triangle and show it to the user
                        Vector3 V1 = vertex3 - vertex1;
                        Vector3 V2 = vertex2 - vertex1;
                        // Normal from the cross product of (v3 - v1) and (v2 - v1). Its sign
                        // depends on the vertex winding RayIntersectsModel returns, and it decides
                        // which way model_pos is pushed.
                        normal_s = Vector3.Cross(V1, V2);
                        normal_s.Normalize();

                        // Stamp the triangle
                        pickedTriangle[0].Position = vertex1 + normal_s * 5.0f;
                        pickedTriangle[1].Position = vertex2 + normal_s * 5.0f;
                        pickedTriangle[2].Position = vertex3 + normal_s * 5.0f;
                    }
                }
            }

            // The push is skipped while tsukamareta is set, but collision flags and highspeed
            // changes above still apply. The models.Length check leaves model_pos alone when there
            // is nothing to collide with.
            if (!tsukamareta && models.Length > 0)
            {
                model_pos += normal_s * deltaTime * model_speed;
            }

            // Exits are tested only when highspeed is zero. A forward hit earlier in this call may
            // just have zeroed it.
            if (highspeed == 0.0f)
            {
                for (int exitNumber = 0; exitNumber < map_exit.Length; exitNumber++)
                {
                    // Once one exit has been hit, the other map_exit entries are not cast against
                    // in this loop. Null slots are skipped.
                    if (map_exit[exitNumber] != null && !get_exit_f)
                    {
                        Vector3 hos2 = Vector3.Zero;
                        Vector3 edge1_2 = Vector3.Zero;
                        Vector3 edge2_2 = Vector3.Zero;
                        float? intersectionDistance2;
                        // Reuses the forward pickRay built before the wall probe, with a looser
                        // 50-unit limit than the 40 used for models. Each exit model is placed
                        // only by a translation to map_exit_pos, with no rotation or scale.
                        intersectionDistance2 = RayIntersectsModel(pickRay, map_exit[exitNumber], Matrix.CreateTranslation(map_exit_pos[exitNumber]), out insideBoundingSphere, out hos2, out edge1_2, out edge2_2);
                        if (intersectionDistance2 != null && intersectionDistance2 < 50.0f)
                        {
                            get_exit_f = true;
                            fureta_exit = true;

                            // Projects a point 45 units above model_pos into screen space for the
                            // prompt text. The z of the projected point is ignored.
                            Viewport viewport = GraphicsDevice.Viewport;
                            Vector3 nearPoint = viewport.Project(model_pos + new Vector3(0, 45, 0), projection, view, Matrix.Identity);
                            screen_msg_pos = new Vector2(nearPoint.X, nearPoint.Y);

                            get_exit = exitNumber;

                            // Door value 99 counts as passable when teki_total is zero or
                            // map_notesc is false. In that case open_wait is cleared and
                            // clear_screen is started.
                            if (map_exit_door[exitNumber] == 99 && (teki_total == 0 || map_notesc == false))
                            {
                                open_wait = false;
                                // clear_screen is started at 0.001 only if it is still zero, so
                                // repeated hits do not restart a count already in progress.
                                if (clear_screen == 0.0f)
                                {
                                    clear_screen = 0.001f;
                                }
                                // The continue skips setting open_wait to true. Since get_exit_f
                                // is now set, no other exit is tested in this loop.
                                continue;
                            }
                            open_wait = true;
                        }
                    }
                }
            }

            // Check the camera position
            camera_dis = 50.0f;
            camera_dis_ls = 1;
            // Camera probe: a ray from 40 units above model_pos pointing opposite flatFront. The
            // nearest hit under 50 becomes camera_dis, so a surface 30 units behind gives
            // camera_dis 30 and camera_dis_ls 2.
            ray_pos = model_pos + new Vector3(0, 40, 0);
            ray_vec = flatFront * -1.0f;
            pickRay = new Ray(ray_pos, ray_vec);

            distance = float.MaxValue;
            normal_s = Vector3.Zero;
            for (int modelNumber = 0; modelNumber < models.Length; modelNumber++)
            {
                float? intersectionDistance;

                intersectionDistance = RayIntersectsModel(pickRay, models[modelNumber], modelWorldTransforms[modelNumber], out insideBoundingSphere, out vertex1, out vertex2, out vertex3);
                if (intersectionDistance != null && intersectionDistance < 50.0f)
                {
                    if (intersectionDistance < distance)
                    {
                        camera_dis = intersectionDistance.Value;
                        camera_dis_ls = 2;
                        distance = intersectionDistance.Value;
                        pickedModelName = ModelFilenames[modelNumber];

                        // Find out the plane of the triangle and show it to the user
                        Vector3 V1 = vertex3 - vertex1;
                        Vector3 V2 = vertex2 - vertex1;
                        normal_s = Vector3.Cross(V1, V2);
                        normal_s.Normalize();

                        // Stamp the triangle
                        pickedTriangle[0].Position = vertex1 + normal_s * 5.0f;
                        pickedTriangle[1].Position = vertex2 + normal_s * 5.0f;
                        pickedTriangle[2].Position = vertex3 + normal_s * 5.0f;
                        test_cross_pos = vertex3;
                    }
                }
            }

            // Sideways probe from the same height along -cameraRight. Any hit under 40 forces
            // camera_dis to 0, overriding the backward result.
            ray_pos = model_pos + new Vector3(0, 40, 0);
            ray_vec = - cameraRight;
            pickRay = new Ray(ray_pos, ray_vec);

            distance = float.MaxValue;
            normal_s = Vector3.Zero;
            for (int modelNumber = 0; modelNumber < models.Length; modelNumber++)
            {
                float? intersectionDistance;

                // Once camera_dis is zero, the remaining models are not cast against, because the
                // result cannot change.
                if (camera_dis > 0.0f)
                {
                    intersectionDistance = RayIntersectsModel(pickRay, models[modelNumber], modelWorldTransforms[modelNumber], out insideBoundingSphere, out vertex1, out vertex2, out vertex3);
                    if (intersectionDistance != null && intersectionDistance < 40.0f)
                    {
                        camera_dis = 0.0f;
                        camera_dis_ls = 2;
                    }
                }
            }

            // Left probe: it is offset 6 cameraRight lengths to the left of the forward probe and
            // sits 25 up instead of 15, so it catches corners the centre ray misses.
            ray_pos = model_pos - cameraRight * 6.0f - flatFront * 20.0f + new Vector3(0, 25, 0);
            ray_vec = flatFront;
            pickRay = new Ray(ray_pos, ray_vec);
            if (testmode1)
            {
                testmode1_vecb = ray_pos + (ray_vec * 40.0f);
                testmode1_vece = ray_pos;
            }
            distance = float.MaxValue;
            normal_s = Vector3.Zero;
            // This probe and the later side probes are skipped when an earlier probe has already
            // set syototsu_shita with syototsu_shita_time at 0.001f. As a result, one wall hit in
            // this call produces at most one push, plus the push from the forward probe.
            if (syototsu_shita == false || syototsu_shita_time != 0.001f)
            {
                for (int modelNumber = 0; modelNumber < models.Length; modelNumber++)
                {
                    float? intersectionDistance;

                    intersectionDistance = RayIntersectsModel(pickRay, models[modelNumber], modelWorldTransforms[modelNumber], out insideBoundingSphere, out vertex1, out vertex2, out vertex3);
                    if (intersectionDistance != null && intersectionDistance < 40.0f)
                    {
                        syototsu_shita = true;
                        syototsu_shita_time = 0.001f;
                        if (highspeed > 0.0f)
                        {
                            se_highspeed_end.Play(option_vol * 0.1f, 0.0f, 0.0f);
                            highspeed = 0;
                        }

                        if (intersectionDistance < distance)
                        {
                            distance = intersectionDistance.Value;

                            pickedModelName = ModelFilenames[modelNumber];

                            // Find out the plane of the triangle and show it to the user
                            Vector3 V1 = vertex3 - vertex1;
                            Vector3 V2 = vertex2 - vertex1;
                            normal_s = Vector3.Cross(V1, V2);
                            normal_s.Normalize();

                            // Stamp the triangle
                            pickedTriangle[0].Position = vertex1 + normal_s * 5.0f;
                            pickedTriangle[1].Position = vertex2 + normal_s * 5.0f;
                            pickedTriangle[2].Position = vertex3 + normal_s * 5.0f;
                            test_cross_pos = vertex3;
                        }
                    }
                }
            }
            // Applied right after each probe, so the next probe starts from the pushed position.
            if (!tsukamareta && models.Length > 0)
            {
                model_pos += normal_s * deltaTime * model_speed;
            }

            // Right probe, a mirror of the left one at +6 cameraRight lengths. It has the same 40
            // limit and the same gate.
            ray_pos = model_pos + cameraRight * 6.0f - flatFront * 20.0f + new Vector3(0, 25, 0);
            ray_vec = flatFront;
            pickRay = new Ray(ray_pos, ray_vec);
            if (testmode1)
            {
                testmode1_vecc = ray_pos + (ray_vec * 40.0f);
                testmode1_vecf = ray_pos;
            }
            distance = float.MaxValue;
            normal_s = Vector3.Zero;
            if (syototsu_shita == false || syototsu_shita_time != 0.001f)
            {
                for (int modelNumber = 0; modelNumber < models.Length; modelNumber++)
                {
                    float? intersectionDistance;

                    intersectionDistance = RayIntersectsModel(pickRay, models[modelNumber], modelWorldTransforms[modelNumber], out insideBoundingSphere, out vertex1, out vertex2, out vertex3);
                    if (intersectionDistance != null && intersectionDistance < 40.0f)
                    {
                        syototsu_shita = true;
                        syototsu_shita_time = 0.001f;
                        if (highspeed > 0.0f)
                        {
                            se_highspeed_end.Play(option_vol * 0.1f, 0.0f, 0.0f);
                            highspeed = 0;
                        }

                        if (intersectionDistance < distance)
                        {
                            distance = intersectionDistance.Value;

                            pickedModelName = ModelFilenames[modelNumber];

                            // Find out the plane of the triangle and show it to the user
                            Vector3 V1 = vertex3 - vertex1;
                            Vector3 V2 = vertex2 - vertex1;
                            normal_s = Vector3.Cross(V1, V2);
                            normal_s.Normalize();

                            // Stamp the triangle
                            pickedTriangle[0].Position = vertex1 + normal_s * 5.0f;
                            pickedTriangle[1].Position = vertex2 + normal_s * 5.0f;
                            pickedTriangle[2].Position = vertex3 + normal_s * 5.0f;
                            test_cross_pos = vertex3;
                        }
                    }
                }
            }
            if (!tsukamareta && models.Length > 0)
            {
                model_pos += normal_s * deltaTime * model_speed;
            }

            // Lateral probe: it starts 6 cameraRight lengths to the right and 15 up, and points
            // along -cameraRight. With a 12-unit limit, it catches surfaces within about 6 units
            // on either side of model_pos if cameraRight is unit length.
            ray_pos = model_pos + cameraRight * 6.0f + new Vector3(0, 15, 0);
            ray_vec = - cameraRight;
            pickRay = new Ray(ray_pos, ray_vec);
            if (testmode1)
            {
                testmode1_vecg = ray_pos + (ray_vec * 12.0f);
                testmode1_vech = ray_pos;
            }
            distance = float.MaxValue;
            normal_s = Vector3.Zero;
            if (syototsu_shita == false || syototsu_shita_time != 0.001f)
            {
                for (int modelNumber = 0; modelNumber < models.Length; modelNumber++)
                {
                    float? intersectionDistance;

                    intersectionDistance = RayIntersectsModel(pickRay, models[modelNumber], modelWorldTransforms[modelNumber], out insideBoundingSphere, out vertex1, out vertex2, out vertex3);
                    // The shorter 12 limit matches the ray length of this lateral probe. The side
                    // hit still cancels highspeed exactly like the forward hit.
                    if (intersectionDistance != null && intersectionDistance < 12.0f)
                    {
                        syototsu_shita = true;
                        syototsu_shita_time = 0.001f;
                        if (highspeed > 0.0f)
                        {
                            se_highspeed_end.Play(option_vol * 0.1f, 0.0f, 0.0f);
                            highspeed = 0;
                        }
                        if (intersectionDistance < distance)
                        {
                            distance = intersectionDistance.Value;

                            pickedModelName = ModelFilenames[modelNumber];

                            // Find out the plane of the triangle and show it to the user
                            Vector3 V1 = vertex3 - vertex1;
                            Vector3 V2 = vertex2 - vertex1;
                            normal_s = Vector3.Cross(V1, V2);
                            normal_s.Normalize();

                            // Stamp the triangle
                            pickedTriangle[0].Position = vertex1 + normal_s * 5.0f;
                            pickedTriangle[1].Position = vertex2 + normal_s * 5.0f;
                            pickedTriangle[2].Position = vertex3 + normal_s * 5.0f;
                            test_cross_pos = vertex3;

                        }
                    }
                }
            }
            if (!tsukamareta && models.Length > 0)
            {
                model_pos += normal_s * deltaTime * model_speed;
            }

            // Second exit test using the lateral ray at 15 units height. It resets get_exit_f
            // state only indirectly: if the first loop already hit, nothing is tested here. Unlike
            // the first loop, it neither sets fureta_exit nor moves screen_msg_pos.
            if (highspeed == 0.0f)
            {
                for (int exitNumber = 0; exitNumber < map_exit.Length; exitNumber++)
                {

                    if (map_exit[exitNumber] != null && !get_exit_f)
                    {
                        Vector3 hos2 = Vector3.Zero;
                        Vector3 edge1_2 = Vector3.Zero;
                        Vector3 edge2_2 = Vector3.Zero;
                        float? intersectionDistance2;
                        intersectionDistance2 = RayIntersectsModel(pickRay, map_exit[exitNumber], Matrix.CreateTranslation(map_exit_pos[exitNumber]), out insideBoundingSphere, out hos2, out edge1_2, out edge2_2);
                        if (intersectionDistance2 != null && intersectionDistance2 < 50.0f)
                        {
                            get_exit_f = true;

                            get_exit = exitNumber;

                            if (map_exit_door[exitNumber] == 99 && (teki_total == 0 || map_notesc == false))
                            {
                                open_wait = false;
                                if (clear_screen == 0.0f)
                                {
                                    clear_screen = 0.001f;
                                }
                                continue;
                            }
                            open_wait = true;
                        }
                    }
                }
            }


            // Upper lateral probe at 25 units height, with the same direction and 12 limit as the
            // probe at 15.
            ray_pos = model_pos + cameraRight * 6.0f + new Vector3(0, 25, 0);
            ray_vec = - cameraRight;
            pickRay = new Ray(ray_pos, ray_vec);
            if (testmode1)
            {
                testmode1_veci = ray_pos + (ray_vec * 12.0f);
                testmode1_vecj = ray_pos;
            }
            distance = float.MaxValue;
            normal_s = Vector3.Zero;
            if (syototsu_shita == false || syototsu_shita_time != 0.001f)
            {
                for (int modelNumber = 0; modelNumber < models.Length; modelNumber++)
                {
                    float? intersectionDistance;

                    intersectionDistance = RayIntersectsModel(pickRay, models[modelNumber], modelWorldTransforms[modelNumber], out insideBoundingSphere, out vertex1, out vertex2, out vertex3);
                    if (intersectionDistance != null && intersectionDistance < 12.0f)
                    {
                        syototsu_shita = true;
                        syototsu_shita_time = 0.001f;
                        if (highspeed > 0.0f)
                        {
                            se_highspeed_end.Play(option_vol * 0.1f, 0.0f, 0.0f);
                            highspeed = 0;
                        }
                        if (intersectionDistance < distance)
                        {
                            distance = intersectionDistance.Value;

                            pickedModelName = ModelFilenames[modelNumber];

                            // Find out the plane of the triangle and show it to the user
                            Vector3 V1 = vertex3 - vertex1;
                            Vector3 V2 = vertex2 - vertex1;
                            normal_s = Vector3.Cross(V1, V2);
                            normal_s.Normalize();

                            // Stamp the triangle
                            pickedTriangle[0].Position = vertex1 + normal_s * 5.0f;
                            pickedTriangle[1].Position = vertex2 + normal_s * 5.0f;
                            pickedTriangle[2].Position = vertex3 + normal_s * 5.0f;
                            test_cross_pos = vertex3;

                        }
                    }
                }
            }
            if (!tsukamareta && models.Length > 0)
            {
                model_pos += normal_s * deltaTime * model_speed;
            }

            // Ground probe: it starts 20 units above model_pos and points straight down. A hit
            // distance d puts the surface at model_pos.Y + 20 - d.
            ray_pos = model_pos + new Vector3(0, 20, 0);
            ray_vec = new Vector3(0, -1, 0);
            ray_vec.Normalize();
            pickRay = new Ray(ray_pos, ray_vec);

            kabe_height = 0;

            distance = float.MaxValue;
            normal_s = Vector3.Zero;
            model_ido = 0;
            for (int modelNumber = 0; modelNumber < models.Length; modelNumber++)
            {
                float? intersectionDistance;

                intersectionDistance = RayIntersectsModel(pickRay, models[modelNumber], modelWorldTransforms[modelNumber], out insideBoundingSphere, out vertex1, out vertex2, out vertex3);
                // Hits up to 25 are accepted, which is 5 units below model_pos. Only hits of 20 or
                // less count as standing contact and set the normal.
                if (intersectionDistance != null && intersectionDistance <= 25.0f)
                {

                    if (intersectionDistance < distance)
                    {
                        distance = intersectionDistance.Value;
                        model_ido = intersectionDistance.Value;
                        // For example, d = 23 gives kabe_height 3 and model_ido 20, and normal_s
                        // stays zero. d = 15 gives model_ido 15 with no kabe_height, and the
                        // normal is set.
                        if (model_ido > 20) { kabe_height = model_ido - 20; model_ido = 20; }
                        if (intersectionDistance <= 20.0f)
                        {
                            // Plays se_kabe when contact happens while model_gravity is still
                            // positive. model_gravity is raised only by the falling branch below,
                            // and it is zeroed once contact is made.
                            if (model_gravity > 0.0f && opening_demo == 0.0f) { se_kabe.Play(option_vol * 0.1f, 0.0f, 0.0f); }

                            pickedModelName = ModelFilenames[modelNumber];

                            // Find out the plane of the triangle and show it to the user
                            Vector3 V1 = vertex3 - vertex1;
                            Vector3 V2 = vertex2 - vertex1;
                            normal_s = Vector3.Cross(V1, V2);
                            normal_s.Normalize();

                            // Stamp the triangle
                            pickedTriangle[0].Position = vertex1 + normal_s * 5.0f;
                            pickedTriangle[1].Position = vertex2 + normal_s * 5.0f;
                            pickedTriangle[2].Position = vertex3 + normal_s * 5.0f;
                            test_cross_pos = vertex3;
                        }
                    }
                }
            }


            // A zero normal means no surface within 20 units below the ray start in this update.
            if (normal_s == Vector3.Zero)
            {
                // A surface sits between 0 and 5 units below model_pos. model_pos sinks at a fixed
                // 0.0035 units per millisecond instead of falling, and gravity is reset.
                if (kabe_height > 0.0f)
                {
                    if (model_gravity > 0.0f && maker_logo_life == 0.0f && opening_demo == 0.0f) { se_kabe.Play(option_vol * 0.1f, 0.0f, 0.0f); }
                    model_pos.Y -= deltaTime * 0.0035f;
                    model_gravity = 0.0f;
                    // A jump ends only after jump_time passes 20. Clip and anim_ptn change only
                    // from pattern 6 to pattern 4.
                    if (jump_fg && jump_time > 20.0f)
                    {
                        jump_time = 0;
                        jump_fg = false;
                        jump_rakka_fg = false;
                        if (anim_ptn == 6)
                        {
                            animationPlayer.StartClip(clip4);
                            anim_ptn = 4;
                        }
                    }
                }
                else
                {
                    // Free fall: it also cancels highspeed with its end sound.
                    if (highspeed > 0.0f)
                    {
                        se_highspeed_end.Play(option_vol * 0.1f, 0.0f, 0.0f);
                        highspeed = 0;
                    }
                    // The drop per update is the square of model_gravity, and model_gravity grows
                    // by 0.0035 per millisecond. At deltaTime 16.7 it gains about 0.058 per
                    // update. It is capped at 3, so the drop never exceeds 9 units per update.
                    model_pos.Y -= model_gravity * model_gravity;
                    model_gravity += deltaTime * 0.0035f;
                    if (model_gravity > 3.0f) { model_gravity = 3.0f; }
                }
            }
            else
            {
                // model_ido below 20 means the surface is above model_pos.Y. model_pos is raised
                // by a step proportional to the gap. Exactly 20, which is level, needs no lift.
                if (model_ido > 0 && model_ido < 20)
                {
                    // For a gap over 3, the rate is 0.01 per millisecond: d = 15 gives a gap of 5
                    // and, at deltaTime 16.7, a rise of about 0.83. For smaller gaps the rate is
                    // 0.06, so a gap of 2 rises about 2.0. In both cases the step can exceed the
                    // gap itself.
                    if (20 - model_ido > 3) { model_pos.Y += (20 - model_ido) * deltaTime * 0.01f; }
                    else { model_pos.Y += (20 - model_ido) * deltaTime * 0.06f; }
                    model_ido = 0;
                }
                model_gravity = 0.0f;
                if (jump_fg && jump_time > 20.0f)
                {
                    jump_time = 0;
                    jump_fg = false;
                    jump_rakka_fg = false;
                    if (anim_ptn == 6)
                    {
                        animationPlayer.StartClip(clip4);
                        anim_ptn = 4;
                    }
                }
            }



            // Ceiling probe, run only while jump_fg is set: a ray from 30 units above model_pos
            // pointing up, with hits up to 12 counted.
            if (jump_fg)
            {
                ray_pos = model_pos + new Vector3(0, 30, 0);
                ray_vec = new Vector3(0, 1, 0);
                ray_vec.Normalize();
                pickRay = new Ray(ray_pos, ray_vec);

                kabe_height = 0;

                distance = float.MaxValue;
                normal_s = Vector3.Zero;
                for (int modelNumber = 0; modelNumber < models.Length; modelNumber++)
                {
                    float? intersectionDistance;

                    intersectionDistance = RayIntersectsModel(pickRay, models[modelNumber], modelWorldTransforms[modelNumber], out insideBoundingSphere, out vertex1, out vertex2, out vertex3);
                    if (intersectionDistance != null && intersectionDistance <= 12.0f)
                    {

                        if (intersectionDistance < distance)
                        {
                            distance = intersectionDistance.Value;

                            pickedModelName = ModelFilenames[modelNumber];

                            // Find out the plane of the triangle and show it to the user
                            Vector3 V1 = vertex3 - vertex1;
                            Vector3 V2 = vertex2 - vertex1;
                            normal_s = Vector3.Cross(V1, V2);
                            normal_s.Normalize();

                            // Stamp the triangle
                            pickedTriangle[0].Position = vertex1 + normal_s * 5.0f;
                            pickedTriangle[1].Position = vertex2 + normal_s * 5.0f;
                            pickedTriangle[2].Position = vertex3 + normal_s * 5.0f;
                            test_cross_pos = vertex3;

                            // A ceiling hit ends the jump at once and resets jump_time, unlike the
                            // ground branch, which waits for jump_time over 20.
                            jump_fg = false;
                            jump_time = 0;

                        }
                    }
                }

                // Unlike the other pushes, this one does not check tsukamareta. With no hit,
                // normal_s is zero and nothing moves.
                model_pos += normal_s * deltaTime * model_speed;


            }

            // open_wait survives only if one of the exit loops hit in this call.
            if (get_exit_f == false) { open_wait = false; }

            // Each shown teki runs its own probe set: front, left, right, two lateral, and ground.
            // Each push is applied before the next probe, with no syototsu gating.
            for (int tekiNumber = 0; tekiNumber < teki_show.Length; tekiNumber++)
            {
                // Push speed for this teki is half of its teki_speed. model_ido is cleared so the
                // ground probe value from the previous teki does not carry over.
                model_speed = teki_speed[tekiNumber] * 0.5f;
                model_ido = 0;

                if (teki_show[tekiNumber])
                {

                    // Front probe for a teki: 20 teki_muki lengths behind teki_pos and 5 up, with
                    // a 40 limit. It writes the same testmode1 fields as the model_pos probes, so
                    // the last shown teki overwrites them.
                    ray_pos = teki_pos[tekiNumber] - teki_muki[tekiNumber] * 20.0f + new Vector3(0, 5, 0);
                    ray_vec = teki_muki[tekiNumber];
                    pickRay = new Ray(ray_pos, ray_vec);
                    if (testmode1)
                    {
                        testmode1_vec = ray_pos + (ray_vec * 40.0f);
                        testmode1_vecd = ray_pos;
                    }

                    // Look on each model's element that collides with ray
                    // and track out if there is any collision
                    pickedModelName = null;
                    distance = float.MaxValue;
                    // teki_kabe is cleared here and set true by a winning hit in any of this
                    // teki's wall probes. It ends up true if at least one probe hit.
                    teki_kabe[tekiNumber] = false;
                    normal_s = Vector3.Zero;

                    for (int modelNumber = 0; modelNumber < models.Length; modelNumber++)
                    {
                        float? intersectionDistance;
                        intersectionDistance = RayIntersectsModel(pickRay, models[modelNumber], modelWorldTransforms[modelNumber], out insideBoundingSphere, out vertex1, out vertex2, out vertex3);
                        if (intersectionDistance != null && intersectionDistance < 40.0f)
                        {
                            if (intersectionDistance < distance)
                            {
                                distance = intersectionDistance.Value;

                                // Find out the plane of the triangle and show it to the user
                                Vector3 V1 = vertex3 - vertex1;
                                Vector3 V2 = vertex2 - vertex1;
                                normal_s = Vector3.Cross(V1, V2);
                                normal_s.Normalize();

                                // Stamp the triangle
                                pickedTriangle[0].Position = vertex1 + normal_s * 5.0f;
                                pickedTriangle[1].Position = vertex2 + normal_s * 5.0f;
                                pickedTriangle[2].Position = vertex3 + normal_s * 5.0f;
                                teki_kabe[tekiNumber] = true;
                                // A teki with teki_no 13 in teki_moveptn 1 has a positive
                                // teki_nowmoving zeroed on a wall hit. Only the front and the two
                                // forward side probes do this.
                                if (teki_no[tekiNumber] == 13 && teki_moveptn[tekiNumber] == 1 && teki_nowmoving[tekiNumber] > 0.0f) { teki_nowmoving[tekiNumber] = 0.0f; }

                            }
                        }
                    }

                    // Pushes teki_pos along the hit normal at this teki's speed. With a zero
                    // normal, it does not move.
                    teki_pos[tekiNumber] += normal_s * deltaTime * model_speed;

                    // Left forward probe: 6 teki_Right lengths to the left and 15 up.
                    ray_pos = teki_pos[tekiNumber] - teki_Right[tekiNumber] * 6.0f - teki_muki[tekiNumber] * 20.0f + new Vector3(0, 15, 0);
                    ray_vec = teki_muki[tekiNumber];
                    pickRay = new Ray(ray_pos, ray_vec);
                    if (testmode1)
                    {
                        testmode1_vecb = ray_pos + (ray_vec * 40.0f);
                        testmode1_vece = ray_pos;
                    }

                    // Look on each model's element that collides with ray
                    // and track out if there is any collision
                    distance = float.MaxValue;
                    normal_s = Vector3.Zero;
                    for (int modelNumber = 0; modelNumber < models.Length; modelNumber++)
                    {
                        float? intersectionDistance;
                        intersectionDistance = RayIntersectsModel(pickRay, models[modelNumber], modelWorldTransforms[modelNumber], out insideBoundingSphere, out vertex1, out vertex2, out vertex3);
                        if (intersectionDistance != null && intersectionDistance < 40.0f)
                        {
                            if (intersectionDistance < distance)
                            {
                                distance = intersectionDistance.Value;
                                pickedModelName = ModelFilenames[modelNumber];

                                // Find out the plane of the triangle and show it to the user
                                Vector3 V1 = vertex3 - vertex1;
                                Vector3 V2 = vertex2 - vertex1;
                                normal_s = Vector3.Cross(V1, V2);
                                normal_s.Normalize();

                                // Stamp the triangle
                                pickedTriangle[0].Position = vertex1 + normal_s * 5.0f;
                                pickedTriangle[1].Position = vertex2 + normal_s * 5.0f;
                                pickedTriangle[2].Position = vertex3 + normal_s * 5.0f;
                                test_cross_pos = vertex3;
                                teki_kabe[tekiNumber] = true;
                                if (teki_no[tekiNumber] == 13 && teki_moveptn[tekiNumber] == 1 && teki_nowmoving[tekiNumber] > 0.0f) { teki_nowmoving[tekiNumber] = 0.0f; }

                            }
                        }
                    }

                    teki_pos[tekiNumber] += normal_s * deltaTime * model_speed;
                    // A teki with teki_no 12 in teki_moveptn 1 starts boss_jump at 0.001 when its
                    // left probe hit something and its current clip is not teki_clip2 for its
                    // teki_modelno. boss_jump must be zero first, so a running count is not
                    // restarted.
                    if (
                        (teki_no[tekiNumber] == 12 && teki_moveptn[tekiNumber] == 1
                        && boss_jump == 0.0f
                        && normal_s != Vector3.Zero
                        && teki_animationPlayer[tekiNumber].CurrentClip != teki_clip2[teki_modelno[tekiNumber]]
                        )
                         )
                    {
                        boss_jump = 0.001f;
                    }

                    // Right forward probe, mirroring the left one.
                    ray_pos = teki_pos[tekiNumber] + teki_Right[tekiNumber] * 6.0f - teki_muki[tekiNumber] * 20.0f + new Vector3(0, 15, 0);
                    ray_vec = teki_muki[tekiNumber];
                    pickRay = new Ray(ray_pos, ray_vec);
                    if (testmode1)
                    {
                        testmode1_vecc = ray_pos + (ray_vec * 40.0f);
                        testmode1_vecf = ray_pos;
                    }

                    // Look on each model's element that collides with ray
                    // and track out if there is any collision
                    distance = float.MaxValue;
                    normal_s = Vector3.Zero;
                    for (int modelNumber = 0; modelNumber < models.Length; modelNumber++)
                    {
                        float? intersectionDistance;
                        intersectionDistance = RayIntersectsModel(pickRay, models[modelNumber], modelWorldTransforms[modelNumber], out insideBoundingSphere, out vertex1, out vertex2, out vertex3);
                        if (intersectionDistance != null && intersectionDistance < 40.0f)
                        {
                            if (intersectionDistance < distance)
                            {
                                distance = intersectionDistance.Value;
                                pickedModelName = ModelFilenames[modelNumber];

                                // Find out the plane of the triangle and show it to the user
                                Vector3 V1 = vertex3 - vertex1;
                                Vector3 V2 = vertex2 - vertex1;
                                normal_s = Vector3.Cross(V1, V2);
                                normal_s.Normalize();

                                // Stamp the triangle
                                pickedTriangle[0].Position = vertex1 + normal_s * 5.0f;
                                pickedTriangle[1].Position = vertex2 + normal_s * 5.0f;
                                pickedTriangle[2].Position = vertex3 + normal_s * 5.0f;
                                test_cross_pos = vertex3;
                                teki_kabe[tekiNumber] = true;
                                if (teki_no[tekiNumber] == 13 && teki_moveptn[tekiNumber] == 1 && teki_nowmoving[tekiNumber] > 0.0f) { teki_nowmoving[tekiNumber] = 0.0f; }

                            }
                        }
                    }

                    teki_pos[tekiNumber] += normal_s * deltaTime * model_speed;

                    // Lateral probe from the right side toward -teki_Right at 5 units up, with a
                    // 12 limit.
                    ray_pos = teki_pos[tekiNumber] + teki_Right[tekiNumber] * 6.0f + new Vector3(0, 5, 0);
                    ray_vec = - teki_Right[tekiNumber];
                    pickRay = new Ray(ray_pos, ray_vec);
                    if (testmode1)
                    {
                        testmode1_vecg = ray_pos + (ray_vec * 12.0f);
                        testmode1_vech = ray_pos;
                    }

                    // Look on each model's element that collides with ray
                    // and track out if there is any collision
                    distance = float.MaxValue;
                    normal_s = Vector3.Zero;
                    for (int modelNumber = 0; modelNumber < models.Length; modelNumber++)
                    {
                        float? intersectionDistance;
                        intersectionDistance = RayIntersectsModel(pickRay, models[modelNumber], modelWorldTransforms[modelNumber], out insideBoundingSphere, out vertex1, out vertex2, out vertex3);
                        if (intersectionDistance != null && intersectionDistance < 12.0f)
                        {
                            if (intersectionDistance < distance)
                            {
                                distance = intersectionDistance.Value;
                                pickedModelName = ModelFilenames[modelNumber];

                                // Find out the plane of the triangle and show it to the user
                                Vector3 V1 = vertex3 - vertex1;
                                Vector3 V2 = vertex2 - vertex1;
                                normal_s = Vector3.Cross(V1, V2);
                                normal_s.Normalize();

                                // Stamp the triangle
                                pickedTriangle[0].Position = vertex1 + normal_s * 5.0f;
                                pickedTriangle[1].Position = vertex2 + normal_s * 5.0f;
                                pickedTriangle[2].Position = vertex3 + normal_s * 5.0f;
                                test_cross_pos = vertex3;
                                teki_kabe[tekiNumber] = true;
                            }
                        }
                    }
                    teki_pos[tekiNumber] += normal_s * deltaTime * model_speed;

                    // Same lateral probe at 15 units up.
                    ray_pos = teki_pos[tekiNumber] + teki_Right[tekiNumber] * 6.0f + new Vector3(0, 15, 0);
                    ray_vec = - teki_Right[tekiNumber];
                    pickRay = new Ray(ray_pos, ray_vec);
                    if (testmode1)
                    {
                        testmode1_veci = ray_pos + (ray_vec * 12.0f);
                        testmode1_vecj = ray_pos;
                    }

                    // Look on each model's element that collides with ray
                    // and track out if there is any collision
                    distance = float.MaxValue;
                    normal_s = Vector3.Zero;
                    for (int modelNumber = 0; modelNumber < models.Length; modelNumber++)
                    {
                        float? intersectionDistance;
                        intersectionDistance = RayIntersectsModel(pickRay, models[modelNumber], modelWorldTransforms[modelNumber], out insideBoundingSphere, out vertex1, out vertex2, out vertex3);
                        if (intersectionDistance != null && intersectionDistance < 12.0f)
                        {
                            if (intersectionDistance < distance)
                            {
                                distance = intersectionDistance.Value;
                                pickedModelName = ModelFilenames[modelNumber];

                                // Find out the plane of the triangle and show it to the user
                                Vector3 V1 = vertex3 - vertex1;
                                Vector3 V2 = vertex2 - vertex1;
                                normal_s = Vector3.Cross(V1, V2);
                                normal_s.Normalize();

                                // Stamp the triangle
                                pickedTriangle[0].Position = vertex1 + normal_s * 5.0f;
                                pickedTriangle[1].Position = vertex2 + normal_s * 5.0f;
                                pickedTriangle[2].Position = vertex3 + normal_s * 5.0f;
                                test_cross_pos = vertex3;
                                teki_kabe[tekiNumber] = true;
                            }
                        }
                    }

                    teki_pos[tekiNumber] += normal_s * deltaTime * model_speed;


                    // Ground probe for a teki: from 10 units above teki_pos straight down. Hits up
                    // to 15 are kept, and only those of 10 or less set the normal.
                    ray_pos = teki_pos[tekiNumber] + new Vector3(0, 10, 0);
                    ray_vec = new Vector3(0, -1, 0);
                    ray_vec.Normalize();
                    pickRay = new Ray(ray_pos, ray_vec);

                    distance = float.MaxValue;
                    normal_s = Vector3.Zero;
                    teki_height = 0;
                    for (int modelNumber = 0; modelNumber < models.Length; modelNumber++)
                    {
                        float? intersectionDistance;

                        intersectionDistance = RayIntersectsModel(pickRay, models[modelNumber], modelWorldTransforms[modelNumber], out insideBoundingSphere, out vertex1, out vertex2, out vertex3);

                        if (intersectionDistance != null && intersectionDistance <= 15.0f)
                        {

                            if (intersectionDistance < distance)
                            {
                                distance = intersectionDistance.Value;
                                model_ido = intersectionDistance.Value;
                                // For example, d = 12 gives teki_height 7, which is d - 5 rather
                                // than d - 10, and model_ido 10, with no normal. d = 7 keeps
                                // model_ido 7 and sets the normal.
                                if (model_ido > 10) { teki_height = model_ido - 5; model_ido = 10; }

                                if (intersectionDistance <= 10.0f)
                                {
                                    pickedModelName = ModelFilenames[modelNumber];

                                    // Find out the plane of the triangle and show it to the user
                                    Vector3 V1 = vertex3 - vertex1;
                                    Vector3 V2 = vertex2 - vertex1;
                                    normal_s = Vector3.Cross(V1, V2);
                                    normal_s.Normalize();

                                    // Stamp the triangle
                                    pickedTriangle[0].Position = vertex1 + normal_s * 5.0f;
                                    pickedTriangle[1].Position = vertex2 + normal_s * 5.0f;
                                    pickedTriangle[2].Position = vertex3 + normal_s * 5.0f;
                                    test_cross_pos = vertex3;

                                }
                            }
                        }
                    }

                    // No surface within 10 units below the ray start.
                    if (normal_s == Vector3.Zero)
                    {
                        // teki_no 12 while boss_jump is running, and teki_movetype 20 or 21, skip
                        // all vertical handling here, so neither gravity nor a hold applies.
                        if (teki_no[tekiNumber] == 12 && boss_jump > 0.0f) { }
                        else if (teki_movetype[tekiNumber] == 20 || teki_movetype[tekiNumber] == 21) { }
                        else
                        {
                            // A surface found between 10 and 15 below the ray start holds the teki
                            // in place with gravity zeroed. Unlike model_pos, it does not sink
                            // toward the surface.
                            if (teki_height > 0.0f)
                            {
                                teki_gravity[tekiNumber] = 0.0f;
                            }
                            else
                            {
                                // Same squared-velocity fall as model_pos but with 0.003 per
                                // millisecond, also capped at 3, which gives at most 9 units per
                                // update.
                                teki_pos[tekiNumber].Y -= teki_gravity[tekiNumber] * teki_gravity[tekiNumber];
                                teki_gravity[tekiNumber] += deltaTime * 0.003f;
                                if (teki_gravity[tekiNumber] > 3.0f) { teki_gravity[tekiNumber] = 3.0f; }
                            }
                        }
                    }
                    else
                    {
                        // Snaps teki_pos.Y onto the surface: d = 7 gives Y -= -3, raising it 3. d
                        // = 10 leaves it unchanged.
                        teki_pos[tekiNumber].Y -= model_ido - 10;
                        teki_gravity[tekiNumber] = 0.0f;
                    }

                }
            }

            // 99 marks that no takara is in reach. Otherwise it holds the column index j.
            takara_openable = 99;
            if (highspeed == 0.0f)
            {
                for (int j = 0; j < takara_para.GetLength(1); j++)
                {
                    // Only entries of the current stage row with value 1 or 100 to 199 qualify.
                    // When several are within 30 units, the highest j wins.
                    if (takara_para[stage, j] == 1 || (takara_para[stage, j] >= 100 && takara_para[stage, j] <= 199))
                    {
                        if (Vector3.Distance(takara_pos[stage, j], model_pos) < 30)
                        {
                            takara_openable = j;

                            // screen_msg_pos is shared by the exit, takara and shonin prompts.
                            // Whichever is set last in this method wins, so shonin overrides
                            // takara, which overrides the exit.
                            Viewport viewport = GraphicsDevice.Viewport;
                            Vector3 nearPoint = viewport.Project(takara_pos[stage, takara_openable] + new Vector3(0, 20, 0), projection, view, Matrix.Identity);
                            screen_msg_pos = new Vector2(nearPoint.X, nearPoint.Y);
                        }
                    }
                }
            }

            // The shonin prompt needs highspeed zero, shohin[0] other than 99, and model_pos
            // within 70 units of shonin_pos.
            shonin_talkable = false;
            if (highspeed == 0.0f && shohin[0] != 99)
            {
                if (Vector3.Distance(shonin_pos, model_pos) < 70)
                {
                    shonin_talkable = true;

                    Viewport viewport = GraphicsDevice.Viewport;
                    Vector3 nearPoint = viewport.Project(shonin_pos + new Vector3(0, 30, 0), projection, view, Matrix.Identity);
                    screen_msg_pos = new Vector2(nearPoint.X, nearPoint.Y);
                }
            }

            // Each shown tama casts once, against every model along tama_muki with no distance
            // limit. The nearest hit point is stored in tama_dis. Later updates compare the
            // current tama_pos against that stored point.
            for (int j = 0; j < tama_show.Length; j++)
            {
                if (tama_show[j] && tama_dis_check[j] == false)
                {
                    // The flag is set before casting, so a tama that hits nothing is not cast
                    // again. Its tama_dis keeps the 99999 sentinel, so it never triggers the
                    // impact below.
                    tama_dis_check[j] = true;

                    ray_pos = tama_pos[j];
                    ray_vec = tama_muki[j];
                    pickRay = new Ray(ray_pos, ray_vec);
                    // Look on each model's element that collides with ray
                    // and track out if there is any collision
                    pickedModelName = null;
                    distance = float.MaxValue;

                    for (int modelNumber = 0; modelNumber < models.Length; modelNumber++)
                    {
                        float? intersectionDistance;
                        intersectionDistance = RayIntersectsModel(pickRay, models[modelNumber], modelWorldTransforms[modelNumber], out insideBoundingSphere, out vertex1, out vertex2, out vertex3);
                        if (intersectionDistance != null)
                        {
                            if (intersectionDistance < distance)
                            {
                                distance = intersectionDistance.Value;
                                pickedModelName = ModelFilenames[modelNumber];

                                // The hit point is origin plus direction times distance. It
                                // matches the real hit only if tama_muki has the length
                                // RayIntersectsModel measured against.
                                tama_dis[j] = tama_pos[j] + (tama_muki[j] * intersectionDistance.Value);
                            }
                        }
                    }
                }
                // Impact occurs when the tama is within 20 units of its stored hit point. The
                // sentinel check keeps tama with no hit from matching.
                if (tama_show[j] && tama_dis_check[j] && tama_dis[j] != new Vector3(99999, 99999, 99999)
                    && (Vector3.Distance(tama_dis[j], tama_pos[j]) < 20))
                {
                    bool hassei = false;
                    // Only the first free explosion slot is used. If every slot is busy, no
                    // explosion is made, but the tama is still removed.
                    for (int i = 0; i < explosion_show.Length; i++)
                    {
                        if (!hassei && explosion_show[i] == false)
                        {
                            hassei = true;
                            explosion_show[i] = true;
                            // Both explosion_pos and storm_pos read tama_pos before it is zeroed
                            // at the end of this block, so this order must stay.
                            explosion_pos[i] = tama_pos[j];
                            explosion_life[i] = 0.01f;
                        }
                    }
                    tama_life[j] = 0;
                    tama_show[j] = false;
                    tama_dis_check[j] = false;
                    tama_dis[j] = new Vector3(99999, 99999, 99999);
                    // tama_type 2 also starts a storm in the first free storm slot, with size 0
                    // and life 0.001. If none is free, no storm starts.
                    if (tama_type[j] == 2)
                    {
                        int hassei2 = 0;
                        for (int i = 0; i < storm_show.Length; i++)
                        {
                            if (hassei2 == 0)
                            {
                                if (storm_show[i] == false)
                                {
                                    hassei2 = 1;
                                    storm_pos[i] = tama_pos[j];
                                    storm_size[i] = 0;
                                    storm_life[i] = 0.001f;
                                    storm_show[i] = true;
                                }
                            }
                        }
                    }
                    // The slot is reset fully, with tama_dis back to the sentinel and dis_check
                    // cleared, so a new shot in this slot casts afresh.
                    tama_pos[j] = new Vector3(0, 0, 0);
                    tama_type[j] = 0;
                }
            }


            // Same one-time cast and impact handling for teki_tama, without a storm case.
            for (int j = 0; j < teki_tama_show.Length; j++)
            {
                if (teki_tama_show[j] && teki_tama_dis_check[j] == false)
                {
                    teki_tama_dis_check[j] = true;

                    ray_pos = teki_tama_pos[j];
                    ray_vec = teki_tama_muki[j];
                    pickRay = new Ray(ray_pos, ray_vec);

                    // Look on each model's element that collides with ray
                    // and track out if there is any collision
                    pickedModelName = null;
                    distance = float.MaxValue;

                    for (int modelNumber = 0; modelNumber < models.Length; modelNumber++)
                    {
                        float? intersectionDistance;
                        intersectionDistance = RayIntersectsModel(pickRay, models[modelNumber], modelWorldTransforms[modelNumber], out insideBoundingSphere, out vertex1, out vertex2, out vertex3);
                        if (intersectionDistance != null)
                        {
                            if (intersectionDistance < distance)
                            {
                                distance = intersectionDistance.Value;
                                pickedModelName = ModelFilenames[modelNumber];

                                teki_tama_dis[j] = teki_tama_pos[j] + (teki_tama_muki[j] * intersectionDistance.Value);
                            }
                        }
                    }
                }

                // teki_tama uses a tighter 10-unit impact radius than the 20 used for tama.
                if (teki_tama_show[j] && teki_tama_dis_check[j] && teki_tama_dis[j] != new Vector3(99999, 99999, 99999)
                    && (Vector3.Distance(teki_tama_dis[j], teki_tama_pos[j]) < 10))
                {
                    bool hassei = false;
                    for (int i = 0; i < explosion_show.Length; i++)
                    {
                        if (!hassei && explosion_show[i] == false)
                        {
                            hassei = true;
                            explosion_show[i] = true;
                            explosion_pos[i] = teki_tama_pos[j];
                            explosion_life[i] = 0.01f;
                        }
                    }
                    teki_tama_life[j] = 0;
                    teki_tama_show[j] = false;
                    // teki_tama_pos is zeroed here after explosion_pos has copied it. Moving this
                    // line above the explosion loop would place the explosion at the origin.
                    teki_tama_pos[j] = new Vector3(0, 0, 0);
                    teki_tama_dis_check[j] = false;
                    teki_tama_dis[j] = new Vector3(99999, 99999, 99999);
                }
            }

        }

    }
}
