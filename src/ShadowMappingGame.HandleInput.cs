using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using SkinnedModel;

namespace ShadowMapping
{
    /// <summary>
    /// This is the main type for your game
    /// </summary>

    public partial class ShadowMappingGame : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Takes the frame's GameTime only to advance the mouse recentring timer; every other delay
        /// in this method is expressed through the waittime and pausetime fields, which each
        /// handler tests and reloads.
        /// </summary>
        private void HandleInput(GameTime gameTime)
        {
            // Elapsed time in milliseconds, not seconds: the recentring step below compares the
            // running total with 75, so the mouse is sampled about every 75 ms whatever the frame
            // rate.
            float deltaTimeR = (float)gameTime.ElapsedGameTime.TotalMilliseconds;

            // All four pads are read every frame even though only one drives play. The press-start
            // screen needs them to see which pad presses A or Start, the disconnect check needs
            // the active pad's IsConnected, and the extras chain and the press-start exit accept
            // input from any pad.
            GamePadState capgpState1 = GamePad.GetState(PlayerIndex.One);
            GamePadState capgpState2 = GamePad.GetState(PlayerIndex.Two);
            GamePadState capgpState3 = GamePad.GetState(PlayerIndex.Three);
            GamePadState capgpState4 = GamePad.GetState(PlayerIndex.Four);

            // Copies the active pad's snapshot into gpState, which every gamepad test further down
            // reads. ActiveGP is 0 when the keyboard was chosen at the press-start screen; then
            // none of these four branches runs and gpState keeps the snapshot it last held, which
            // in this method is pad one's state from the frame keyboard control was chosen.
            if (ActiveGP == 1)
            {
                gpState = capgpState1;
            }
            if (ActiveGP == 2)
            {
                gpState = capgpState2;
            }
            if (ActiveGP == 3)
            {
                gpState = capgpState3;
            }
            if (ActiveGP == 4)
            {
                gpState = capgpState4;
            }

            // Keyboard and mouse are polled once here; only the recentring step below polls the
            // mouse a second time, after it has moved the cursor.
            keyState = Keyboard.GetState();
            mouseState = Mouse.GetState();


            // no_mouse機能 ///

            //NoGPKeyボードの方を優先して動かしたら、その時から常に
            if ((!paused) && (main_screen) && (keyctrl == true))
            {
                // The cursor is hidden only while keyboard control runs the unpaused game screen.
                // Every other state falls to the else branch and shows it again, so IsMouseVisible
                // is rewritten on every frame rather than only when the state changes.
                IsMouseVisible = false;

                // mouse_time accumulates milliseconds and is zeroed once it passes 75, at which
                // point exactly one sample is taken. The two positions compared below are
                // therefore about 75 ms apart rather than one frame apart, which gives a still
                // mouse time to register as still.
                mouse_time += deltaTimeR;
                if (mouse_time > 75f)
                {
                    mouse_time = 0;
                    // The previous sample moves into mouse_posOLD before the new one is read, so
                    // each comparison is between two consecutive samples.
                    mouse_posOLD = mouse_pos;
                    mouse_pos.X = mouseState.X;
                    mouse_pos.Y = mouseState.Y;
                    // An axis whose value did not change between the two samples is warped: X to
                    // 640 or Y to 360. Both stored samples are overwritten as well, so the next
                    // comparison starts from the warped value. Example: the mouse rests at (700,
                    // 300) for two samples; X matches, so it moves to (640, 300); Y also matches,
                    // and since mouse_pos.X is now 640 the second warp lands it at (640, 360).
                    if (mouse_pos.X == mouse_posOLD.X)
                    {
                        Mouse.SetPosition(640, (int)(mouse_pos.Y));
                        mouse_posOLD = new Vector2(640,mouse_posOLD.Y);
                        mouse_pos = new Vector2(640, mouse_pos.Y);
                    }
                    if (mouse_pos.Y == mouse_posOLD.Y)
                    {
                        Mouse.SetPosition((int)(mouse_pos.X), 360);
                        mouse_posOLD = new Vector2(mouse_posOLD.X,360);
                        mouse_pos = new Vector2(mouse_pos.X, 360);
                    }
                    // Polled again so mouseState holds the position just set by SetPosition rather
                    // than the one read before the warp.
                    mouseState = Mouse.GetState();
                }

            }
            else
            {
                IsMouseVisible = true;
            }


            //pause中に外したらpause解除
            if ((title_screen == 0) && (ALL_STOP == 0) && (sub_screen == 0) && (shop_screen == 0))
            {

                // A disconnect pauses the game only on the plain game screen: title_screen,
                // ALL_STOP, sub_screen and shop_screen must all be 0. The tests form an else-if
                // chain, so at most one branch runs per frame, and each pauses only if not already
                // paused.
                if ((ActiveGP == 1) && (capgpState1.IsConnected == false))
                {
                    if (!paused)
                    {
                        BeginPause(true);
                        // pausetime 0.5 arms the same cooldown the Start handler below tests in
                        // both directions, so the Start state of this frame cannot immediately
                        // resume the pause that was just opened.
                        pausetime = 0.5f;
                    }
                }
                else if ((ActiveGP == 2) && (capgpState2.IsConnected == false))
                {
                    if (!paused)
                    {
                        BeginPause(true);
                        pausetime = 0.5f;
                    }
                }
                else if ((ActiveGP == 3) && (capgpState3.IsConnected == false))
                {
                    if (!paused)
                    {
                        BeginPause(true);
                        pausetime = 0.5f;
                    }
                }
                else if ((ActiveGP == 4) && (capgpState4.IsConnected == false))
                {
                    if (!paused)
                    {
                        BeginPause(true);
                        pausetime = 0.5f;
                    }
                }
                else if ((keyctrl == false) && (capgpState1.IsConnected == false) && (capgpState2.IsConnected == false) && (capgpState3.IsConnected == false) && (capgpState4.IsConnected == false) && (!paused))
                {
                    BeginPause(true);
                    pausetime = 0.5f;
                }

            }

            ///////////////////////////////////////
            if (!paused && (pausetime <= 0))
            {
                // Pad Start or the keyStart binding opens the pause only on the game screen, not
                // while a title, sub, save or shop screen is up. The new pausetime of 0.5 blocks
                // the resume branch until it is back at or below zero, so holding Start does not
                // flicker the pause on and off.
                if ((title_screen == 0) && (sub_screen == 0) && (save_screen == 0) && (shop_screen == 0))
                {
                    if ((gpState.Buttons.Start == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyStart) == true)))
                    {
                        BeginPause(true);
                        pausetime = 0.5f;
                    }
                }
            }
            else if (paused && (pausetime <= 0) && (title_screen == 0))
            {
                // Resume path. The keyStart binding resumes whenever keyctrl is on, but a pad
                // Start resumes only while the active pad reports IsConnected, so a pause caused
                // by a disconnect is not ended until that pad is back. pausetime is set before
                // EndPause so the held button cannot pause again on the next frame.
                if ((gpState.Buttons.Start == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyStart) == true)))
                {
                    if ((keyctrl == true) && (keyState.IsKeyDown(keyStart) == true))
                    {
                        pausetime = 0.5f;
                        EndPause();
                    }
                    if (((ActiveGP == 1) && (capgpState1.IsConnected == true)) || ((ActiveGP == 2) && (capgpState2.IsConnected == true)) || ((ActiveGP == 3) && (capgpState3.IsConnected == true)) || ((ActiveGP == 4) && (capgpState4.IsConnected == true)))
                    {
                        pausetime = 0.5f;
                        EndPause();
                    }
                }
            }
            //////////////////////////////////////






            if (((maker_logo_life == 0) && (title_screen == 1)) && (waittime == 0) && (keyconfig == false))
            {



                // Control is chosen afresh on every frame of the press-start screen: ActiveGP and
                // keyctrl are cleared, then each pad pressing A or Start claims control in pad
                // order, so if several press together the highest-numbered pad wins. This block
                // needs waittime to be exactly 0 rather than at or below it, and it is skipped
                // while keyconfig is set.
                ActiveGP = 0;
                keyctrl = false;

                if ((capgpState1.Buttons.A == ButtonState.Pressed) || (capgpState1.Buttons.Start == ButtonState.Pressed))
                {
                    ActiveGP = 1;
                    gpState = capgpState1;
                }
                if ((capgpState2.Buttons.A == ButtonState.Pressed) || (capgpState2.Buttons.Start == ButtonState.Pressed))
                {
                    ActiveGP = 2;
                    gpState = capgpState2;
                }
                if ((capgpState3.Buttons.A == ButtonState.Pressed) || (capgpState3.Buttons.Start == ButtonState.Pressed))
                {
                    ActiveGP = 3;
                    gpState = capgpState3;
                }
                if ((capgpState4.Buttons.A == ButtonState.Pressed) || (capgpState4.Buttons.Start == ButtonState.Pressed))
                {
                    ActiveGP = 4;
                    gpState = capgpState4;
                }


                // F5 on the press-start screen opens key config. keyconfig_return starts true
                // because the existing bindings are complete; selkeys and selkeysOLD are cleared
                // for 19 entries, matching the candidate keys 0 to 18 that the capture code below
                // can produce, and the row cursor keyconfig_yazi goes back to 0.
                if (keyState.IsKeyDown(Keys.F5) == true)
                {
                    if (waittime <= 0)
                    {
                        keyconfig = true;
                        keyconfig_return = true;
                        // This 0.3 cooldown makes the exit test further down, which needs waittime
                        // at or below zero, ignore the same held F5 that opened the screen.
                        waittime = 0.3f;
                        //一端全falseにして
                        for (int i = 0; i < 19; i++)
                        {
                            selkeys[i] = false;
                            selkeysOLD[i] = false;
                        }
                        keyconfig_yazi = 0;
                        //現状のをtrueにする
                        selkeysOLD[CheckKeys(keyW)] = true;
                        // selkeysOLD marks which candidate entries are already bound, using the
                        // index CheckKeys returns for each of the twelve current bindings. The
                        // capture code refuses any key whose entry is marked, which is how no two
                        // actions end up sharing a key.
                        selkeysOLD[CheckKeys(keyS)] = true;
                        selkeysOLD[CheckKeys(keyA)] = true;
                        selkeysOLD[CheckKeys(keyD)] = true;
                        selkeysOLD[CheckKeys(keyJump)] = true;
                        selkeysOLD[CheckKeys(keyKI)] = true;
                        selkeysOLD[CheckKeys(keyOk)] = true;
                        selkeysOLD[CheckKeys(keyCancel)] = true;
                        selkeysOLD[CheckKeys(keyStart)] = true;
                        selkeysOLD[CheckKeys(keyBack)] = true;
                        selkeysOLD[CheckKeys(keyLB)] = true;
                        selkeysOLD[CheckKeys(keyRB)] = true;
                    }
                }


                // Keyboard Start or Ok is tested after the pads, so it overrides any pad picked in
                // this frame: ActiveGP goes back to 0 and gpState is pinned to pad one's snapshot.
                // keyStart and keyOk are the configurable bindings, not fixed keys.
                if ((keyState.IsKeyDown(keyStart) == true) || (keyState.IsKeyDown(keyOk) == true))
                {
                    ActiveGP = 0;
                    gpState = capgpState1;
                    keyctrl = true;
                }

                // Leaves the press-start screen as soon as a pad or the keyboard has claimed
                // control, moving to the title menu (title_screen 2). Sound volume here and
                // everywhere else is option_vol * 0.1, so the 0 to 10 option maps onto the 0 to 1
                // range SoundEffect.Play takes; option_vol 7 plays at 0.7.
                if ((ActiveGP > 0) || ((ActiveGP == 0) && (keyctrl == true)))
                {
                    title_screen = 2;
                    waittime = 0.3f;
                    // Row 0 of the title menu starts a new game on A, so the 0.3 cooldown is what
                    // keeps the A or Start that chose control from also confirming that row in a
                    // following frame.
                    title_yubi_y = 0;
                    se_ok.Play(option_vol * 0.1f, 0, 0);
                }
            }



            /////////////////



            if (((maker_logo_life == 0) && (title_screen == 1)) && (keyconfig == true))
            {
                // Key-config navigation uses the fixed arrow keys rather than the bindings being
                // edited, so the screen stays usable whatever the bindings hold. The twelve rows
                // form two columns of six, rows 0 to 5 on the left and 6 to 11 on the right; Up
                // and Down move by one and clamp at 0 and 11.
                if ((keyState.IsKeyDown(Keys.Up) == true) && (waittime <= 0))
                {
                    se_updown.Play(option_vol * 0.1f, 0, 0);

                    keyconfig_yazi--;

                    if (keyconfig_yazi < 0)
                    {
                        keyconfig_yazi = 0;
                    }

                    waittime = 0.3f;
                }


                if ((keyState.IsKeyDown(Keys.Down) == true) && (waittime <= 0))
                {
                    se_updown.Play(option_vol * 0.1f, 0, 0);

                    keyconfig_yazi++;

                    if (keyconfig_yazi > 11)
                    {
                        keyconfig_yazi = 11;
                    }

                    waittime = 0.3f;
                }

                // Right jumps from a left-column row to the same line of the right column by
                // adding 6, and Left undoes it by subtracting 6; row 4 goes to 10 and back. Each
                // is allowed only from the column it leaves, so the cursor stays within 0 to 11.
                if ((keyState.IsKeyDown(Keys.Right) == true) && (keyconfig_yazi < 6) && (waittime <= 0))
                {
                    se_updown.Play(option_vol * 0.1f, 0, 0);
                    keyconfig_yazi = keyconfig_yazi + 6;
                    waittime = 0.3f;
                }

                if ((keyState.IsKeyDown(Keys.Left) == true) && (keyconfig_yazi > 5) && (waittime <= 0))
                {
                    se_updown.Play(option_vol * 0.1f, 0, 0);
                    keyconfig_yazi = keyconfig_yazi - 6;
                    waittime = 0.3f;
                }



                // Key capture. keyconfig_keyget starts at 99, meaning no candidate key is down. F9
                // gives 100, a request to clear the row's binding, and each of the nineteen
                // candidate keys gives its entry index 0 to 18. The tests run in order and each
                // overwrites the last, so when several keys are held the one latest in the list
                // wins: holding A and Space yields 10. The arrow keys, F5 and F9 are not
                // candidates, which keeps navigating, leaving and clearing separate from binding.
                if (waittime <= 0)
                {

                    int keyconfig_keyget = 99;


                    if (keyState.IsKeyDown(Keys.F9) == true)
                    {
                        se_hazusu.Play(option_vol * 0.1f, 0, 0);
                        keyconfig_keyget = 100;
                    }
                    if (keyState.IsKeyDown(Keys.A) == true)
                    {
                        keyconfig_keyget = 0;
                    }
                    if (keyState.IsKeyDown(Keys.B) == true)
                    {
                        keyconfig_keyget = 1;
                    }
                    if (keyState.IsKeyDown(Keys.C) == true)
                    {
                        keyconfig_keyget = 2;
                    }
                    if (keyState.IsKeyDown(Keys.D) == true)
                    {
                        keyconfig_keyget = 3;
                    }
                    if (keyState.IsKeyDown(Keys.M) == true)
                    {
                        keyconfig_keyget = 4;
                    }
                    if (keyState.IsKeyDown(Keys.N) == true)
                    {
                        keyconfig_keyget = 5;
                    }
                    if (keyState.IsKeyDown(Keys.S) == true)
                    {
                        keyconfig_keyget = 6;
                    }
                    if (keyState.IsKeyDown(Keys.W) == true)
                    {
                        keyconfig_keyget = 7;
                    }
                    if (keyState.IsKeyDown(Keys.X) == true)
                    {
                        keyconfig_keyget = 8;
                    }
                    if (keyState.IsKeyDown(Keys.Z) == true)
                    {
                        keyconfig_keyget = 9;
                    }

                    if (keyState.IsKeyDown(Keys.Space) == true)
                    {
                        keyconfig_keyget = 10;
                    }
                    if (keyState.IsKeyDown(Keys.Enter) == true)
                    {
                        keyconfig_keyget = 11;
                    }
                    if (keyState.IsKeyDown(Keys.Escape) == true)
                    {
                        keyconfig_keyget = 12;
                    }

                    if (keyState.IsKeyDown(Keys.LeftShift) == true)
                    {
                        keyconfig_keyget = 13;
                    }
                    if (keyState.IsKeyDown(Keys.RightShift) == true)
                    {
                        keyconfig_keyget = 14;
                    }
                    if (keyState.IsKeyDown(Keys.F1) == true)
                    {
                        keyconfig_keyget = 15;
                    }
                    if (keyState.IsKeyDown(Keys.F2) == true)
                    {
                        keyconfig_keyget = 16;
                    }
                    if (keyState.IsKeyDown(Keys.F3) == true)
                    {
                        keyconfig_keyget = 17;
                    }
                    if (keyState.IsKeyDown(Keys.F4) == true)
                    {
                        keyconfig_keyget = 18;
                    }

                    // F9 clears the binding on the cursor row: the row's current entry is released
                    // in selkeysOLD, then the action is assigned SetKeys(100). keyconfig_return is
                    // set false at once, and the F5 exit test needs it true, so the screen cannot
                    // be left until a key has been bound to that row again.
                    if (keyconfig_keyget == 100)
                    {
                        keyconfig_return = false;

                        // Row to action order: 0 keyW, 1 keyS, 2 keyA, 3 keyD, 4 keyLB, 5 keyRB, 6
                        // keyOk, 7 keyCancel, 8 keyKI, 9 keyJump, 10 keyStart, 11 keyBack. The
                        // binding branch below and the completeness check after it repeat this
                        // order, so all three lists must change together.
                        if (keyconfig_yazi == 0)
                        {
                            if (CheckKeys(keyW) != 99)
                            {
                                // The guard skips the release when CheckKeys gives 99, as it does
                                // for a row that was cleared, so only a real entry index is used
                                // to unmark selkeysOLD.
                                selkeysOLD[CheckKeys(keyW)] = false;
                            }
                            keyW = SetKeys(keyconfig_keyget);
                        }
                        if (keyconfig_yazi == 1)
                        {
                            if (CheckKeys(keyS) != 99)
                            {
                                selkeysOLD[CheckKeys(keyS)] = false;
                            }
                            keyS = SetKeys(keyconfig_keyget);
                        }
                        if (keyconfig_yazi == 2)
                        {
                            if (CheckKeys(keyA) != 99)
                            {
                                selkeysOLD[CheckKeys(keyA)] = false;
                            }
                            keyA = SetKeys(keyconfig_keyget);
                        }
                        if (keyconfig_yazi == 3)
                        {
                            if (CheckKeys(keyD) != 99)
                            {
                                selkeysOLD[CheckKeys(keyD)] = false;
                            }
                            keyD = SetKeys(keyconfig_keyget);
                        }

                        if (keyconfig_yazi == 4)
                        {
                            if (CheckKeys(keyLB) != 99)
                            {
                                selkeysOLD[CheckKeys(keyLB)] = false;
                            }
                            keyLB = SetKeys(keyconfig_keyget);
                        }
                        if (keyconfig_yazi == 5)
                        {
                            if (CheckKeys(keyRB) != 99)
                            {
                                selkeysOLD[CheckKeys(keyRB)] = false;
                            }
                            keyRB = SetKeys(keyconfig_keyget);
                        }

                        if (keyconfig_yazi == 6)
                        {
                            if (CheckKeys(keyOk) != 99)
                            {
                                selkeysOLD[CheckKeys(keyOk)] = false;
                            }
                            keyOk = SetKeys(keyconfig_keyget);
                        }
                        if (keyconfig_yazi == 7)
                        {
                            if (CheckKeys(keyCancel) != 99)
                            {
                                selkeysOLD[CheckKeys(keyCancel)] = false;
                            }
                            keyCancel = SetKeys(keyconfig_keyget);
                        }
                        if (keyconfig_yazi == 8)
                        {
                            if (CheckKeys(keyKI) != 99)
                            {
                                selkeysOLD[CheckKeys(keyKI)] = false;
                            }
                            keyKI = SetKeys(keyconfig_keyget);
                        }
                        if (keyconfig_yazi == 9)
                        {
                            if (CheckKeys(keyJump) != 99)
                            {
                                selkeysOLD[CheckKeys(keyJump)] = false;
                            }
                            keyJump = SetKeys(keyconfig_keyget);
                        }
                        if (keyconfig_yazi == 10)
                        {
                            if (CheckKeys(keyStart) != 99)
                            {
                                selkeysOLD[CheckKeys(keyStart)] = false;
                            }
                            keyStart = SetKeys(keyconfig_keyget);
                        }
                        if (keyconfig_yazi == 11)
                        {
                            if (CheckKeys(keyBack) != 99)
                            {
                                selkeysOLD[CheckKeys(keyBack)] = false;
                            }
                            keyBack = SetKeys(keyconfig_keyget);
                        }

                        // Only the clear path reloads the cooldown here, so a held F9 clears at
                        // most once per cooldown instead of on every frame.
                        waittime = 0.3f;

                    }
                    else if ((keyconfig_keyget != 99) && (selkeysOLD[keyconfig_keyget] == false))
                    {
                        se_ok.Play(option_vol * 0.1f, 0, 0);

                        // The new entry is marked before the row's old entry is released. The two
                        // can never be the same, since the free-entry test above rejects the row's
                        // own current key, so the release cannot undo the mark just made.
                        selkeysOLD[keyconfig_keyget] = true;


                        if (keyconfig_yazi == 0)
                        {
                            if (CheckKeys(keyW) != 99)
                            {
                                selkeysOLD[CheckKeys(keyW)] = false;
                            }
                            keyW = SetKeys(keyconfig_keyget);
                        }
                        if (keyconfig_yazi == 1)
                        {
                            if (CheckKeys(keyS) != 99)
                            {
                                selkeysOLD[CheckKeys(keyS)] = false;
                            }
                            keyS = SetKeys(keyconfig_keyget);
                        }
                        if (keyconfig_yazi == 2)
                        {
                            if (CheckKeys(keyA) != 99)
                            {
                                selkeysOLD[CheckKeys(keyA)] = false;
                            }
                            keyA = SetKeys(keyconfig_keyget);
                        }
                        if (keyconfig_yazi == 3)
                        {
                            if (CheckKeys(keyD) != 99)
                            {
                                selkeysOLD[CheckKeys(keyD)] = false;
                            }
                            keyD = SetKeys(keyconfig_keyget);
                        }

                        if (keyconfig_yazi == 4)
                        {
                            if (CheckKeys(keyLB) != 99)
                            {
                                selkeysOLD[CheckKeys(keyLB)] = false;
                            }
                            keyLB = SetKeys(keyconfig_keyget);
                        }
                        if (keyconfig_yazi == 5)
                        {
                            if (CheckKeys(keyRB) != 99)
                            {
                                selkeysOLD[CheckKeys(keyRB)] = false;
                            }
                            keyRB = SetKeys(keyconfig_keyget);
                        }

                        if (keyconfig_yazi == 6)
                        {
                            if (CheckKeys(keyOk) != 99)
                            {
                                selkeysOLD[CheckKeys(keyOk)] = false;
                            }
                            keyOk = SetKeys(keyconfig_keyget);
                        }
                        if (keyconfig_yazi == 7)
                        {
                            if (CheckKeys(keyCancel) != 99)
                            {
                                selkeysOLD[CheckKeys(keyCancel)] = false;
                            }
                            keyCancel = SetKeys(keyconfig_keyget);
                        }
                        if (keyconfig_yazi == 8)
                        {
                            if (CheckKeys(keyKI) != 99)
                            {
                                selkeysOLD[CheckKeys(keyKI)] = false;
                            }
                            keyKI = SetKeys(keyconfig_keyget);
                        }
                        if (keyconfig_yazi == 9)
                        {
                            if (CheckKeys(keyJump) != 99)
                            {
                                selkeysOLD[CheckKeys(keyJump)] = false;
                            }
                            keyJump = SetKeys(keyconfig_keyget);
                        }
                        if (keyconfig_yazi == 10)
                        {
                            if (CheckKeys(keyStart) != 99)
                            {
                                selkeysOLD[CheckKeys(keyStart)] = false;
                            }
                            keyStart = SetKeys(keyconfig_keyget);
                        }
                        if (keyconfig_yazi == 11)
                        {
                            if (CheckKeys(keyBack) != 99)
                            {
                                selkeysOLD[CheckKeys(keyBack)] = false;
                            }
                            keyBack = SetKeys(keyconfig_keyget);
                        }

                        // Exit permission is rebuilt after every binding: it ends up true only if
                        // all twelve actions give a real entry from CheckKeys. Binding one row
                        // therefore cannot re-enable F5 while another row is still cleared.
                        keyconfig_return = true;

                        if (CheckKeys(keyW) == 99)
                        {
                            keyconfig_return = false;
                        }
                        if (CheckKeys(keyS) == 99)
                        {
                            keyconfig_return = false;
                        }
                        if (CheckKeys(keyA) == 99)
                        {
                            keyconfig_return = false;
                        }
                        if (CheckKeys(keyD) == 99)
                        {
                            keyconfig_return = false;
                        }
                        if (CheckKeys(keyLB) == 99)
                        {
                            keyconfig_return = false;
                        }
                        if (CheckKeys(keyRB) == 99)
                        {
                            keyconfig_return = false;
                        }
                        if (CheckKeys(keyOk) == 99)
                        {
                            keyconfig_return = false;
                        }
                        if (CheckKeys(keyCancel) == 99)
                        {
                            keyconfig_return = false;
                        }
                        if (CheckKeys(keyKI) == 99)
                        {
                            keyconfig_return = false;
                        }
                        if (CheckKeys(keyJump) == 99)
                        {
                            keyconfig_return = false;
                        }
                        if (CheckKeys(keyStart) == 99)
                        {
                            keyconfig_return = false;
                        }
                        if (CheckKeys(keyBack) == 99)
                        {
                            keyconfig_return = false;
                        }

                        waittime = 0.3f;
                    }
                }



                // Leaving key config needs F5, an expired cooldown and a complete set of bindings.
                // SaveKeyConfigData is reached only through this path in this method. The 0.3
                // cooldown also keeps the held F5 from reopening the screen, because the
                // press-start block that opens it requires waittime to be exactly 0.
                if ((keyState.IsKeyDown(Keys.F5) == true) && (waittime <= 0) && (keyconfig_return == true))
                {
                    keyconfig = false;
                    waittime = 0.3f;

                    SaveKeyConfigData();
                    se_cansel.Play(option_vol * 0.1f, 0, 0);
                }

            }





            /////////

            if ((title_screen == 2) && (gamestart_time == 0))
            {
                // Title menu, cursor title_yubi_y from 0 to 3. The stick must pass 0.2 in either
                // direction, a dead zone that keeps small drift from moving the cursor; the keyS
                // and keyW bindings count only while keyctrl is on. gamestart_time must be 0, so
                // once a new game has started from here this menu takes no more input.
                if (((gpState.ThumbSticks.Left.Y < -0.2) || ((keyctrl == true) && (keyState.IsKeyDown(keyS) == true))) && (option_quit == false))
                {
                    if (waittime <= 0)
                    {
                        se_updown.Play(option_vol * 0.1f, 0, 0);
                        title_yubi_y++;
                        if (title_yubi_y > 3)
                        {
                            title_yubi_y = 3;
                        }
                        // Cursor steps use a 0.2 cooldown instead of the 0.3 used for confirm and
                        // cancel, so holding a direction repeats a little faster than the buttons
                        // do.
                        waittime = 0.2f;
                    }
                }
                if (((gpState.ThumbSticks.Left.Y > 0.2) || ((keyctrl == true) && (keyState.IsKeyDown(keyW) == true))) && (option_quit == false))
                {
                    if (waittime <= 0)
                    {
                        se_updown.Play(option_vol * 0.1f, 0, 0);
                        title_yubi_y--;
                        if (title_yubi_y < 0)
                        {
                            title_yubi_y = 0;
                        }
                        waittime = 0.2f;
                    }
                }

                // A or keyOk acts on the row under the cursor. Row 0 starts a new game by setting
                // gamestart_time and opening_demo to 0.001: any non-zero value counts as running,
                // since the checks in this method test them against 0. Row 1 opens the load list
                // (title_screen 4) unless CANTSAVE is set, row 2 opens the options (title_screen
                // 3) on row 0, and row 3 returns to the press-start screen.
                if ((((gpState.Buttons.A == ButtonState.Pressed)) || ((keyctrl == true) && (keyState.IsKeyDown(keyOk) == true))) && (option_quit == false))
                {
                    if (waittime <= 0)
                    {
                        if (title_yubi_y == 0)
                        {
                            pausetime = 0.5f;
                            waittime = 0.3f;
                            se_start.Play(option_vol * 0.1f, 0, 0);
                            gamestart_time = 0.001f;
                            opening_demo = 0.001f;
                            gamestart_time = 0.001f;
                        }
                        else if ((title_yubi_y == 1) && (CANTSAVE == false))
                        {
                            se_ok.Play(option_vol * 0.1f, 0, 0);
                            // The load list's cursor starts on the value held in
                            // option_new_gamedata instead of row 0.
                            title_yubi_y = option_new_gamedata;
                            title_screen = 4;
                            waittime = 0.3f;
                        }
                        else if (title_yubi_y == 2)
                        {
                            se_ok.Play(option_vol * 0.1f, 0, 0);
                            title_screen = 3;
                            waittime = 0.3f;
                            option_yubi_y = 0;
                        }
                        else if (title_yubi_y == 3)
                        {
                            se_cansel.Play(option_vol * 0.1f, 0, 0);
                            title_screen = 1;
                            waittime = 0.3f;
                            title_yubi_y = 0;
                        }
                    }
                }


                // B from the title menu always returns to the press-start screen. The 0.3 cooldown
                // matters here: the press-start block at the end of this method reacts to the same
                // B by starting an external process, and that block only runs once waittime is
                // back at or below zero.
                if (((gpState.Buttons.B == ButtonState.Pressed)) || ((keyctrl == true) && (keyState.IsKeyDown(keyCancel) == true)))
                {
                    if (waittime <= 0)
                    {

                        se_cansel.Play(option_vol * 0.1f, 0, 0);
                        title_screen = 1;
                        waittime = 0.3f;
                        title_yubi_y = 0;
                    }
                }

            }

            // Options list, shared by the in-game menu (sub_screen 5) and the title (title_screen
            // 3). Rows 0 and 1 flip option_y_change and option_x_change, rows 2, 3 and 4 are the
            // sliders option_rs_sensitivity, option_vol and option_bgm_vol, each from 0 to 10, and
            // row 5 swaps option_language between 1 and 2. On the title the last row is 7; in game
            // there are rows 7 and 8.
            if ((sub_screen == 5) || (title_screen == 3))
            {

                // option_quit is the in-game confirm flag for row 8. While it is set the cursor
                // cannot move, so if it is still set with the cursor on another row, as when the
                // menu has just been entered on row 0, it is cleared here before any input is
                // read.
                if ((option_quit == true) && (title_screen != 3) && (option_yubi_y != 8))
                {
                    option_quit = false;
                }






                // Down clamps at 7 on the title and at 8 in game, matching the extra row the
                // in-game list has.
                if (((gpState.ThumbSticks.Left.Y < -0.2) || ((keyctrl == true) && (keyState.IsKeyDown(keyS) == true))) && (option_quit == false))
                {
                    if (waittime <= 0)
                    {
                        se_updown.Play(option_vol * 0.1f, 0, 0);
                        option_yubi_y++;
                        if ((title_screen == 3) && (option_yubi_y > 7))
                        {
                            option_yubi_y = 7;
                        }
                        else if ((title_screen != 3) && (option_yubi_y > 8))
                        {
                            option_yubi_y = 8;
                        }
                        waittime = 0.2f;
                    }
                }
                if (((gpState.ThumbSticks.Left.Y > 0.2) || ((keyctrl == true) && (keyState.IsKeyDown(keyW) == true))) && (option_quit == false))
                {
                    if (waittime <= 0)
                    {
                        se_updown.Play(option_vol * 0.1f, 0, 0);
                        option_yubi_y--;
                        if (option_yubi_y < 0)
                        {
                            option_yubi_y = 0;
                        }
                        waittime = 0.2f;
                    }
                }

                // Rows 2, 3 and 4 change with left and right instead of A; the A handler below
                // explicitly excludes them. Each step is clamped to 0 to 10 and sets
                // option_changed.
                if (option_yubi_y == 2)
                {

                    if ((gpState.ThumbSticks.Left.X > 0.2) || ((keyctrl == true) && (keyState.IsKeyDown(keyD) == true)))
                    {
                        if (waittime <= 0)
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            option_rs_sensitivity++;
                            if (option_rs_sensitivity > 10)
                            {
                                option_rs_sensitivity = 10;
                            }
                            waittime = 0.2f;
                            option_changed = true;
                        }
                    }
                    if ((gpState.ThumbSticks.Left.X < -0.2) || ((keyctrl == true) && (keyState.IsKeyDown(keyA) == true)))
                    {
                        if (waittime <= 0)
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            option_rs_sensitivity--;
                            if (option_rs_sensitivity < 0)
                            {
                                option_rs_sensitivity = 0;
                            }
                            waittime = 0.2f;
                            option_changed = true;
                        }
                    }
                }

                if (option_yubi_y == 3)
                {
                    if ((gpState.ThumbSticks.Left.X > 0.2) || ((keyctrl == true) && (keyState.IsKeyDown(keyD) == true)))
                    {
                        if (waittime <= 0)
                        {
                            // The step sound plays before option_vol changes, so it is heard at
                            // the old level: raising from 5 to 6 plays the sound at 0.5.
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            option_vol++;
                            if (option_vol > 10)
                            {
                                option_vol = 10;
                            }
                            waittime = 0.2f;
                            option_changed = true;
                        }
                    }
                    if ((gpState.ThumbSticks.Left.X < -0.2) || ((keyctrl == true) && (keyState.IsKeyDown(keyA) == true)))
                    {
                        if (waittime <= 0)
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            option_vol--;
                            if (option_vol < 0)
                            {
                                option_vol = 0;
                            }
                            waittime = 0.2f;
                            option_changed = true;
                        }
                    }
                }


                if (option_yubi_y == 4)
                {

                    if ((gpState.ThumbSticks.Left.X > 0.2) || ((keyctrl == true) && (keyState.IsKeyDown(keyD) == true)))
                    {
                        if (waittime <= 0)
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            option_bgm_vol++;
                            if (option_bgm_vol > 10)
                            {
                                option_bgm_vol = 10;
                            }
                            // Music volume is applied immediately through player.SetVolume with a
                            // factor of 0.2, twice the 0.1 used for sound effects, so
                            // option_bgm_vol 5 passes 1.0 and 10 passes 2.0.
                            player.SetVolume(option_bgm_vol * 0.2f);
                            waittime = 0.2f;
                            option_changed = true;
                        }
                    }
                    if ((gpState.ThumbSticks.Left.X < -0.2) || ((keyctrl == true) && (keyState.IsKeyDown(keyA) == true)))
                    {
                        if (waittime <= 0)
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            option_bgm_vol--;
                            if (option_bgm_vol < 0)
                            {
                                option_bgm_vol = 0;
                            }
                            player.SetVolume(option_bgm_vol * 0.2f);
                            waittime = 0.2f;
                            option_changed = true;
                        }
                    }
                }

                // B first cancels a pending in-game quit confirm, with a 0.5 cooldown. Otherwise
                // it leaves the options: in game back to the menu (sub_screen 1) with yubi_y 2,
                // the row that opens the options, and on the title back to the title menu;
                // SaveOption is called on both exits.
                if ((gpState.Buttons.B == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyCancel) == true)))
                {
                    if (waittime <= 0)
                    {
                        if (option_quit == true)
                        {
                            se_cansel.Play(option_vol * 0.1f, 0, 0);
                            option_quit = false;
                            waittime = 0.5f;
                        }
                        else
                        {
                            se_cansel.Play(option_vol * 0.1f, 0, 0);
                            if (title_screen != 3)
                            {
                                sub_screen = 1;
                                yubi_y = 2;
                            }
                            else
                            {
                                //なんかしらのモード！
                                title_screen = 2;
                            }
                            waittime = 0.5f;

                            //変更反映
                            SaveOption();
                        }
                    }
                }
                // A toggles rows 0, 1 and 5 and acts on the exit rows. In game, row 7 returns to
                // the menu and saves, and row 8 asks first: the first A sets option_quit and the
                // second runs the reset. On the title, row 7 has no confirm step, because setting
                // option_quit requires title_screen other than 3, so the reset runs on the first
                // press.
                if ((gpState.Buttons.A == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyOk) == true)))
                {
                    if ((waittime <= 0) && (option_yubi_y != 2) && (option_yubi_y != 3) && (option_yubi_y != 4))
                    {
                        se_ok.Play(option_vol * 0.1f, 0, 0);

                        // Any value other than 1 becomes 1, and 1 becomes -1, so after one press
                        // the field holds either 1 or -1.
                        if (option_yubi_y == 0)
                        {
                            if (option_y_change == 1)
                            {
                                option_y_change = -1;
                            }
                            else
                            {
                                option_y_change = 1;
                            }
                            option_changed = true;
                        }
                        else if (option_yubi_y == 1)
                        {
                            if (option_x_change == 1)
                            {
                                option_x_change = -1;
                            }
                            else
                            {
                                option_x_change = 1;
                            }
                            option_changed = true;
                        }
                        else if (option_yubi_y == 5)
                        {
                            if (option_language == 1)
                            {
                                option_language = 2;
                            }
                            else
                            {
                                option_language = 1;
                            }
                            option_changed = true;
                        }


                        else if ((title_screen != 3) && (option_yubi_y == 7))
                        {

                            //変更反映
                            sub_screen = 1;
                            yubi_y = 2;
                            waittime = 0.5f;
                            SaveOption();
                        }
                        else if (((title_screen == 3) && (option_yubi_y == 7)) || ((title_screen != 3) && (option_yubi_y == 8)))
                        {
                            if ((option_quit == false) && (title_screen != 3))
                            {
                                option_quit = true;
                            }
                            else
                            {
                                // Reset path: options are saved, HensuSyokika(0) is called, and
                                // title_screen is set to the title menu when coming from the title
                                // or to the press-start screen when coming from the game.
                                // MapDataSet and SetTekiModel follow, and the projection is
                                // rebuilt as a 45 degree perspective with a 16:9 aspect ratio,
                                // near plane 1 and far plane 1000.
                                option_quit = false;

                                //変更反映
                                SaveOption();

                                HensuSyokika(0);
                                if (title_screen == 3)
                                {
                                    title_screen = 2;

                                }
                                else
                                {
                                    title_screen = 1;
                                }
                                MapDataSet();
                                SetTekiModel();

                                float aspectRatio2 = 16f / 9f;
                                projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, aspectRatio2, 1.0f, 1000f);



                                // Reloads the mons_g model into teki_model[0] and swaps every
                                // SkinnedEffect on its mesh parts for a CustomSkinnedEffect built
                                // from customEffect, copying the old effect's settings through
                                // CopyFromSkinnedEffect; parts whose effect is not a SkinnedEffect
                                // keep their effect. The SkinningData held in the model's Tag then
                                // drives a new AnimationPlayer started on the motion_02 clip.
                                teki_model[0] = Content.Load<Model>("mons_g");
                                foreach (ModelMesh mesh in teki_model[0].Meshes)
                                {
                                    foreach (ModelMeshPart part in mesh.MeshParts)
                                    {
                                        SkinnedEffect oldEffect = part.Effect as SkinnedEffect;
                                        if (oldEffect != null)
                                        {
                                            var newEffect = new SkinnedEffectExtension.CustomSkinnedEffect(customEffect);

                                            newEffect.CopyFromSkinnedEffect(oldEffect);

                                            part.Effect = newEffect;
                                        }
                                    }
                                }
                                // The as-cast yields null if the Tag holds anything other than
                                // SkinningData, and the AnimationClips lookup two lines down would
                                // then throw, so the model must be built with skinning data
                                // attached.
                                skinningData = teki_model[0].Tag as SkinningData;
                                teki_animationPlayer[0] = new AnimationPlayer(skinningData);
                                teki_animationPlayer[0].StartClip(skinningData.AnimationClips["motion_02"]);
                            }


                        }

                        // The cooldown is reloaded after every A press on a non-slider row,
                        // including after the reset path.
                        waittime = 0.3f;
                    }
                }


            }


            ////おマケとか。
            if ((title_screen == 5) && (waittime <= 0))
            {
                // Screens 5 to 9 form a linear chain read from all four pads, not from gpState,
                // and the keyboard has no effect on them. A moves one screen forward and B one
                // back, and A on screen 9 returns to the press-start screen. Each block tests
                // waittime once and reloads it, so when screen 5 moves to 6 the screen 6 block
                // running next in the same call sees 0.3 and does nothing.
                if ((capgpState1.Buttons.A == ButtonState.Pressed) || (capgpState2.Buttons.A == ButtonState.Pressed) || (capgpState3.Buttons.A == ButtonState.Pressed) || (capgpState4.Buttons.A == ButtonState.Pressed))
                {
                    se_ok.Play(option_vol * 0.1f, 0, 0);
                    title_screen = 6;
                    waittime = 0.3f;
                }
                if ((capgpState1.Buttons.B == ButtonState.Pressed) || (capgpState2.Buttons.B == ButtonState.Pressed) || (capgpState3.Buttons.B == ButtonState.Pressed) || (capgpState4.Buttons.B == ButtonState.Pressed))
                {
                    se_cansel.Play(option_vol * 0.1f, 0, 0);
                    title_screen = 1;
                    waittime = 0.3f;
                }
            }

            if ((title_screen == 6) && (waittime <= 0))
            {
                if ((capgpState1.Buttons.A == ButtonState.Pressed) || (capgpState2.Buttons.A == ButtonState.Pressed) || (capgpState3.Buttons.A == ButtonState.Pressed) || (capgpState4.Buttons.A == ButtonState.Pressed))
                {
                    se_ok.Play(option_vol * 0.1f, 0, 0);
                    title_screen = 7;
                    waittime = 0.3f;
                }
                if ((capgpState1.Buttons.B == ButtonState.Pressed) || (capgpState2.Buttons.B == ButtonState.Pressed) || (capgpState3.Buttons.B == ButtonState.Pressed) || (capgpState4.Buttons.B == ButtonState.Pressed))
                {
                    se_cansel.Play(option_vol * 0.1f, 0, 0);
                    title_screen = 5;
                    waittime = 0.3f;
                }
            }

            if ((title_screen == 7) && (waittime <= 0))
            {
                if ((capgpState1.Buttons.A == ButtonState.Pressed) || (capgpState2.Buttons.A == ButtonState.Pressed) || (capgpState3.Buttons.A == ButtonState.Pressed) || (capgpState4.Buttons.A == ButtonState.Pressed))
                {
                    se_ok.Play(option_vol * 0.1f, 0, 0);
                    title_screen = 8;
                    waittime = 0.3f;
                }
                if ((capgpState1.Buttons.B == ButtonState.Pressed) || (capgpState2.Buttons.B == ButtonState.Pressed) || (capgpState3.Buttons.B == ButtonState.Pressed) || (capgpState4.Buttons.B == ButtonState.Pressed))
                {
                    se_cansel.Play(option_vol * 0.1f, 0, 0);
                    title_screen = 6;
                    waittime = 0.3f;
                }
            }


            if ((title_screen == 8) && (waittime <= 0))
            {
                if ((capgpState1.Buttons.A == ButtonState.Pressed) || (capgpState2.Buttons.A == ButtonState.Pressed) || (capgpState3.Buttons.A == ButtonState.Pressed) || (capgpState4.Buttons.A == ButtonState.Pressed))
                {
                    se_ok.Play(option_vol * 0.1f, 0, 0);
                    title_screen = 9;
                    waittime = 0.3f;
                }
                if ((capgpState1.Buttons.B == ButtonState.Pressed) || (capgpState2.Buttons.B == ButtonState.Pressed) || (capgpState3.Buttons.B == ButtonState.Pressed) || (capgpState4.Buttons.B == ButtonState.Pressed))
                {
                    se_cansel.Play(option_vol * 0.1f, 0, 0);
                    title_screen = 7;
                    waittime = 0.3f;
                }
            }


            if ((title_screen == 9) && (waittime <= 0))
            {
                if ((capgpState1.Buttons.A == ButtonState.Pressed) || (capgpState2.Buttons.A == ButtonState.Pressed) || (capgpState3.Buttons.A == ButtonState.Pressed) || (capgpState4.Buttons.A == ButtonState.Pressed))
                {
                    se_cansel.Play(option_vol * 0.1f, 0, 0);
                    title_screen = 1;
                    waittime = 0.3f;
                }
                if ((capgpState1.Buttons.B == ButtonState.Pressed) || (capgpState2.Buttons.B == ButtonState.Pressed) || (capgpState3.Buttons.B == ButtonState.Pressed) || (capgpState4.Buttons.B == ButtonState.Pressed))
                {
                    se_cansel.Play(option_vol * 0.1f, 0, 0);
                    title_screen = 8;
                    waittime = 0.3f;
                }
            }




            // Slot list shared by the title load screen (title_screen 4) and the in-game save
            // screen (save_screen 1, only while save_able is set). Cursor title_yubi_y runs from 0
            // to 4: rows 0 to 3 index s_lv for four slots and row 4 backs out. A slot whose s_lv
            // entry is 0 counts as empty: it cannot be loaded or deleted, and saving into it skips
            // the overwrite confirm.
            if ((title_screen == 4) || ((save_screen == 1) && (save_able == true)))
            {


                if (((gpState.ThumbSticks.Left.Y < -0.2f)) || ((keyctrl == true) && (keyState.IsKeyDown(keyS) == true)))
                {
                    if (waittime <= 0)
                    {
                        se_updown.Play(option_vol * 0.1f, 0, 0);
                        title_yubi_y++;
                        if (title_yubi_y > 4)
                        {
                            title_yubi_y = 4;
                        }
                        waittime = 0.2f;
                    }
                }
                if (((gpState.ThumbSticks.Left.Y > 0.2f)) || ((keyctrl == true) && (keyState.IsKeyDown(keyW) == true)))
                {
                    if (waittime <= 0)
                    {
                        se_updown.Play(option_vol * 0.1f, 0, 0);
                        title_yubi_y--;
                        if (title_yubi_y < 0)
                        {
                            title_yubi_y = 0;
                        }
                        waittime = 0.2f;
                    }
                }

                // Y or keyJump on a used slot of the save screen opens the delete confirm
                // (save_screen 3); the title load screen has no delete, since this needs
                // save_screen 1.
                if ((save_screen == 1) && (title_yubi_y < 4))
                {
                    if ((gpState.Buttons.Y == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyJump) == true)))
                    {
                        if ((waittime <= 0) && (CANTSAVE == false) && (s_lv[title_yubi_y] > 0))
                        {
                            se_ok.Play(option_vol * 0.1f, 0, 0);
                            save_screen = 3;
                            waittime = 0.3f;
                        }
                    }
                }


                // B closes either list. Closing the save screen clears save_able and ALL_STOP and
                // replays the standing-up sequence: bed_ivt is set, ivt_time becomes 3000, the
                // model is put at map_bed_standpos facing map_bed_standrot and clip20 starts. The
                // Back row below repeats these steps and must stay in step with them.
                if ((save_screen == 1) || (title_screen == 4))
                {
                    if (waittime <= 0)
                    {
                        if ((gpState.Buttons.B == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyCancel) == true)))
                        {
                            if (save_screen == 1)
                            {
                                se_cansel.Play(option_vol * 0.1f, 0, 0);
                                save_screen = 0;
                                save_able = false;
                                ALL_STOP = 0;
                                title_yubi_y = 0;
                                waittime = 0.3f;

                                bed_ivt = true;
                                ivt_time = 3000;
                                model_pos = map_bed_standpos;
                                cameraForward = map_bed_standrot;
                                animationPlayer.StartClip(clip20);


                            }
                            else if (title_screen == 4)
                            {
                                se_cansel.Play(option_vol * 0.1f, 0, 0);
                                title_screen = 2;
                                title_yubi_y = 0;
                                waittime = 0.3f;

                            }
                        }
                    }
                }




                // Loading (title_screen 4) needs a used slot. HensuSyokika(0) runs, the game
                // screen becomes active, opening_demo is cleared, the projection is rebuilt at
                // 16:9, and ALL_STOP and loading_time are set to 0.001 so that the tests against 0
                // in this method treat loading as under way. Saving (save_screen 1) goes to
                // save_screen 10 for an empty slot or to the overwrite confirm (save_screen 2) for
                // a used one. Everything here is blocked while CANTSAVE is set.
                if ((gpState.Buttons.A == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyOk) == true)))
                {
                    if ((waittime <= 0) && (CANTSAVE == false))
                    {
                        if (title_yubi_y < 4)
                        {
                            if ((title_screen == 4) && (waittime <= 0))
                            {

                                if (s_lv[title_yubi_y] > 0)
                                {

                                    se_start.Play(option_vol * 0.1f, 0, 0);

                                    HensuSyokika(0);

                                    title_screen = 0;
                                    main_screen = true;
                                    opening_demo = 0;

                                    float aspectRatio = 16f / 9f;
                                    projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, aspectRatio, 1.0f, 1000.0f);



                                    ALL_STOP = 0.001f;
                                    loading_time = 0.001f;
                                    waittime = 0.3f;

                                }
                            }
                            else if ((save_screen == 1) && (waittime <= 0))
                            {
                                // No cooldown is set in the empty-slot case, so the save_screen 10
                                // block further down runs in this same call and starts saving at
                                // once.
                                if (s_lv[title_yubi_y] == 0)
                                {
                                    save_screen = 10;
                                }
                                else
                                {
                                    save_screen = 2;
                                    waittime = 0.3f;
                                }
                            }
                        }

                        // Row 4 backs out of either list with the same steps as B. It can only run
                        // when the slot handling above did not fire, since that handling needs
                        // title_yubi_y below 4.
                        if ((title_yubi_y == 4) && (waittime <= 0))
                        {
                            se_cansel.Play(option_vol * 0.1f, 0, 0);

                            if (save_screen > 0)
                            {
                                save_screen = 0;
                                save_able = false;

                                ALL_STOP = 0;
                                title_yubi_y = 0;
                                waittime = 0.3f;

                                bed_ivt = true;
                                ivt_time = 3000;
                                model_pos = map_bed_standpos;
                                cameraForward = map_bed_standrot;
                                animationPlayer.StartClip(clip20);


                            }
                            else if (title_screen == 4)
                            {
                                title_screen = 2;
                                waittime = 0.3f;
                                title_yubi_y = 0;

                            }
                        }
                    }
                }


            }
            // Overwrite confirm: A hands over to save_screen 10 without a cooldown, so saving
            // starts later in this same call; B returns to the slot list.
            if ((save_screen == 2) && (save_able == true))
            {
                if (waittime <= 0)
                {
                    if ((gpState.Buttons.A == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyOk) == true)))
                    {
                        if (waittime <= 0)
                        {
                            save_screen = 10;
                        }
                    }
                    if ((gpState.Buttons.B == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyCancel) == true)))
                    {
                        if (waittime <= 0)
                        {
                            se_cansel.Play(option_vol * 0.1f, 0, 0);
                            save_screen = 1;
                            waittime = 0.3f;
                        }
                    }
                }
            }

            // Delete confirm. A sets the slot's s_lv entry to 0, which is what the lists above
            // read as empty, forces option_changed true and calls SaveOption, the only save call
            // on this path. B returns to the list without changing anything.
            if ((save_screen == 3) && (waittime <= 0))
            {
                if ((gpState.Buttons.A == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyOk) == true)))
                {
                    if (waittime <= 0)
                    {
                        se_hazusu.Play(option_vol * 0.1f, 0, 0);
                        s_lv[title_yubi_y] = 0;
                        option_changed = true;//というか、セーブをした時は、もう必ず変更したものとみなし中


                        //変更反映
                        SaveOption();

                        save_screen = 1;
                        waittime = 0.3f;
                    }
                }
                if ((gpState.Buttons.B == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyCancel) == true)))
                {
                    if (waittime <= 0)
                    {
                        se_cansel.Play(option_vol * 0.1f, 0, 0);


                        save_screen = 1;
                        waittime = 0.3f;
                    }
                }
            }



            // Saving starts once: the block needs saving_time at 0 and sets it to 0.001, so the
            // same test fails on later calls while saving_time stays non-zero.
            if ((save_screen == 10) && (saving_time == 0))
            {
                se_start.Play(option_vol * 0.1f, 0, 0);
                saving_time = 0.001f;

                waittime = 0.3f;

            }




            //////HP/KIの回復ポイント(ベッド)
            if ((main_screen) && (save_screen == 0) && (sub_screen == 0) && (save_able == true) && (main_msg_time == 0) && (jump_fg == false) && (model_gravity == 0) && (ALL_STOP == 0) && (ivt_time == 0))
            {
                // The save list opens with A only while the player is free: game screen active,
                // save_able set, no sub or save screen, no message, no jump, model_gravity 0,
                // ALL_STOP 0 and ivt_time 0. It sets hp and ki to hpmax and kimax, opens the save
                // list with the cursor on option_new_gamedata, and sets ALL_STOP to 1; both close
                // paths of the save list put ALL_STOP back to 0.
                if ((gpState.Buttons.A == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyOk) == true)))
                {
                    if (waittime <= 0)
                    {
                        se_kaifuku.Play(option_vol * 0.1f, 0, 0);
                        hp = hpmax;
                        ki = kimax;
                        save_screen = 1;
                        title_yubi_y = option_new_gamedata;
                        waittime = 0.5f;
                        ALL_STOP = 1;
                    }
                }
            }





            /////メニュー
            if (sub_screen != 0)
            {

                //使用
                if (sub_screen == 200)
                {
                    // sub_screen 200 is the action list for the item that was selected in the item
                    // list, whose row is kept in yubi_y_sub. Row 0 uses or equips it, row 1 works
                    // on its equipped state or discards it, row 2 backs out. yubi_y is reused as
                    // this three-row cursor, clamped to 0 to 2, which is why every exit copies
                    // yubi_y_sub back into it.
                    if (((gpState.ThumbSticks.Left.Y < -0.2f)) || ((keyctrl == true) && (keyState.IsKeyDown(keyS) == true)))
                    {
                        if (waittime <= 0)
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_y++;
                            if (yubi_y >= 3)
                            {
                                yubi_y = 2;
                            }
                            waittime = 0.2f;
                        }
                    }
                    if (((gpState.ThumbSticks.Left.Y > 0.2f)) || ((keyctrl == true) && (keyState.IsKeyDown(keyW) == true)))
                    {
                        if (waittime <= 0)
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_y--;
                            if (yubi_y < 0)
                            {
                                yubi_y = 0;
                            }
                            waittime = 0.2f;
                        }
                    }

                    if ((gpState.Buttons.A == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyOk) == true)))
                    {
                        if (waittime <= 0)
                        {
                            if ((yubi_y == 0) && (waittime <= 0))
                            {

                                // Ids from 21 to 98 are handled as equipment and 1 to 19 as usable
                                // items; a shozihin_soubi value of 99 means not equipped, while 0
                                // to 4 record the slot the entry occupies. An unequipped equipment
                                // entry runs SoubiKanouCheck on sel_imp and goes to the slot
                                // picker (sub_screen 12), which reads the soubi_kanou_* values;
                                // para_before_show makes the picker compute its first preview.
                                if ((shozihin[itemlist_start + yubi_y_sub] >= 21) && (shozihin[itemlist_start + yubi_y_sub] < 99) && (shozihin_soubi[itemlist_start + yubi_y_sub] == 99))
                                {

                                    //両方押されたりすると困るので、ここでも安全を考慮する
                                    //こうやって扱えばまだ大丈夫？
                                    yubi_y = yubi_y_sub;

                                    se_ok.Play(option_vol * 0.1f, 0, 0);
                                    // From here yubi_y holds the list row again, so the picker's
                                    // later write to shozihin_soubi[itemlist_start + yubi_y] lands
                                    // on the chosen entry.
                                    sel_imp = shozihin[itemlist_start + yubi_y];

                                    SoubiKanouCheck(sel_imp);


                                    sub_screen = 12;
                                    waittime = 0.3f;
                                    para_before_show = true;



                                }
                                else
                                {

                                    // The value UseItemEffect returns is only compared with 99
                                    // here, 99 meaning the item cannot be used; the use confirm
                                    // (sub_screen 22) fetches it again and applies it. An unusable
                                    // item plays se_dame and stays on the action list.
                                    if ((shozihin[itemlist_start + yubi_y_sub] > 0) && (shozihin[itemlist_start + yubi_y_sub] < 20))
                                    {
                                        yubi_y = yubi_y_sub;

                                        if (UseItemEffect(shozihin[itemlist_start + yubi_y]) != 99)
                                        {
                                            se_ok.Play(option_vol * 0.1f, 0, 0);
                                            sub_screen = 22;//本決め
                                        }
                                        else
                                        {
                                            se_dame.Play(option_vol * 0.1f, 0, 0);
                                        }
                                        waittime = 0.3f;
                                    }
                                }





                            }
                            else if ((yubi_y == 1) && (waittime <= 0))
                            {
                                // Row 1 on an equipped entry calls SoubiCheck with the slot code
                                // stored for it in shozihin_soubi, then clamps hp and ki to hpmax
                                // and kimax in case the maxima dropped, and runs ItemSPAbilities
                                // after those stat changes before returning to the list.
                                if ((shozihin[itemlist_start + yubi_y_sub] >= 21) && (shozihin[itemlist_start + yubi_y_sub] != 99) && (shozihin_soubi[itemlist_start + yubi_y_sub] != 99))
                                {

                                    //両方押されたりすると困るので、ここでも安全を考慮する
                                    //こうやって扱えばまだ大丈夫？
                                    yubi_y = yubi_y_sub;


                                    se_hazusu.Play(option_vol * 0.1f, 0, 0);
                                    sel_imp = shozihin[itemlist_start + yubi_y];

                                    SoubiCheck(shozihin_soubi[itemlist_start + yubi_y]);



                                    if (hp > hpmax)
                                    {
                                        hp = hpmax;
                                    }
                                    if (ki > kimax)
                                    {
                                        ki = kimax;
                                    }
                                    ItemSPAbilities();



                                    waittime = 0.3f;

                                    sub_screen = 2;//本決め

                                }
                                else if ((shozihin[itemlist_start + yubi_y_sub] != 99) && (shozihin_soubi[itemlist_start + yubi_y_sub] == 99))
                                {
                                    int impitem_2 = ItemRarity(shozihin[itemlist_start + yubi_y_sub]);
                                    if (impitem_2 < 6)
                                    {
                                        yubi_y = yubi_y_sub;
                                        se_ok.Play(option_vol * 0.1f, 0, 0);
                                        sub_screen = 3;//本決め
                                        waittime = 0.4f;
                                    }
                                }
                            }
                            else if ((yubi_y == 2) && (waittime <= 0))
                            {
                                // Row 2 and B both leave without acting, restoring the list row
                                // from yubi_y_sub.
                                se_cansel.Play(option_vol * 0.1f, 0, 0);

                                yubi_y = yubi_y_sub;
                                sub_screen = 2;//本決め
                                waittime = 0.4f;

                            }
                        }
                    }
                    if ((gpState.Buttons.B == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyCancel) == true)))
                    {
                        if (waittime <= 0)
                        {
                            se_cansel.Play(option_vol * 0.1f, 0, 0);

                            yubi_y = yubi_y_sub;

                            sub_screen = 2;
                            waittime = 0.4f;

                        }
                    }
                }


                // Top menu (sub_screen 1), rows 0 to 3, with the cursor frozen while showbody is
                // on. Row 0 opens the item list at the top of an eight-entry window
                // (itemlist_start 0, itemlist_end 8) unless ijo2 is 2 or 3. Row 1 turns on
                // showbody, moves the cursor to row 3 and runs ItemSPAbilities; row 2 opens the
                // options; row 3 closes the menu. Each clears levelup.
                if (sub_screen == 1)
                {


                    if (((gpState.ThumbSticks.Left.Y < -0.2) || ((keyctrl == true) && (keyState.IsKeyDown(keyS) == true))) && (showbody == false))
                    {
                        if (waittime <= 0)
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_y++;
                            if (yubi_y >= 4)
                            {
                                yubi_y = 3;
                            }
                            waittime = 0.2f;
                        }
                    }
                    if (((gpState.ThumbSticks.Left.Y > 0.2) || ((keyctrl == true) && (keyState.IsKeyDown(keyW) == true))) && (showbody == false))
                    {
                        if (waittime <= 0)
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_y--;
                            if (yubi_y < 0)
                            {
                                yubi_y = 0;
                            }
                            waittime = 0.2f;
                        }
                    }


                    if ((gpState.Buttons.A == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyOk) == true)))
                    {
                        if (waittime <= 0)
                        {
                            if ((yubi_y == 0) && (showbody == false) && (ijo2 != 2) && (ijo2 != 3))
                            {
                                se_ok.Play(option_vol * 0.1f, 0, 0);
                                sub_screen = 2;
                                waittime = 0.4f;
                                yubi_y = 0;
                                itemlist_start = 0;
                                itemlist_end = 8;

                                if (levelup == true)
                                {
                                    levelup = false;
                                }



                            }
                            else if ((yubi_y == 1) && (showbody == false))
                            {
                                levelup = false;
                                se_ok.Play(option_vol * 0.1f, 0, 0);
                                showbody = true;
                                yubi_y = 3;
                                waittime = 0.4f;

                                ItemSPAbilities();


                            }
                            else if ((yubi_y == 2) && (showbody == false))
                            {
                                levelup = false;
                                se_ok.Play(option_vol * 0.1f, 0, 0);
                                sub_screen = 5;
                                option_yubi_y = 0;
                                yubi_y = 0;
                                waittime = 0.4f;

                            }
                            else if ((yubi_y == 3) && (showbody == false) && (fadein > 1000f))
                            {
                                // Closing through row 3 needs fadein above 1000, the same gate the
                                // B handler below uses. Opening the menu sets fadein to 0.001 with
                                // fadein_f on, so the menu cannot be closed while fadein is still
                                // at or below 1000; closing sets it to 1200 with fadein_f off.
                                yubi_y = 0;
                                se_cansel.Play(option_vol * 0.1f, 0, 0);
                                fadein = 1200f;
                                fadein_f = false;
                                main_screen = true;
                                sub_screen = 0;
                                waittime = 0.4f;

                                if (levelup == true)
                                {
                                    levelup = false;
                                }

                            }
                        }
                    }
                    if (fadein > 1000f)
                    {
                        if ((gpState.Buttons.B == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyCancel) == true)))
                        {
                            if (waittime <= 0)
                            {
                                // With showbody off, B closes the menu; with it on, B only leaves
                                // that view and puts the cursor back on row 1, the row that opened
                                // it.
                                if (showbody == false)
                                {
                                    se_cansel.Play(option_vol * 0.1f, 0, 0);
                                    fadein = 1200f;
                                    fadein_f = false;
                                    main_screen = true;
                                    sub_screen = 0;
                                    waittime = 0.4f;

                                    if (levelup == true)
                                    {
                                        levelup = false;
                                    }

                                }
                                else
                                {
                                    se_cansel.Play(option_vol * 0.1f, 0, 0);
                                    yubi_y = 1;
                                    showbody = false;
                                    waittime = 0.4f;

                                    if (levelup == true)
                                    {
                                        levelup = false;
                                    }

                                }
                            }
                        }
                    }
                }



                // Item list (sub_screen 2) shows eight entries at a time: itemlist_start is the
                // first shown index, itemlist_end is start plus 8, and yubi_y is the row within
                // the window, so the selected index is itemlist_start + yubi_y. Moving past row 7
                // scrolls the window while itemlist_end is below shozihin.Length. Example with 20
                // entries: at start 0 on row 7, Down gives 8, which is pulled back to 7 while the
                // window moves to 1 to 9; once the window is 12 to 20, Down no longer scrolls.
                if (sub_screen == 2)
                {


                    if (((gpState.ThumbSticks.Left.Y < -0.2) || ((keyctrl == true) && (keyState.IsKeyDown(keyS) == true))))
                    {
                        if (waittime <= 0)
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_y++;
                            if (yubi_y == 8)
                            {
                                yubi_y = 7;
                                if (itemlist_end < shozihin.Length)
                                {
                                    itemlist_start++;
                                    itemlist_end++;
                                }
                            }
                            waittime = 0.2f;
                        }
                    }
                    if (((gpState.ThumbSticks.Left.Y > 0.2) || ((keyctrl == true) && (keyState.IsKeyDown(keyW) == true))))
                    {
                        if (waittime <= 0)
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_y--;
                            // Up past row 0 is pulled back to 0 and scrolls the window up by one
                            // while itemlist_start is above 0.
                            if (yubi_y == -1)
                            {
                                yubi_y = 0;
                                if (itemlist_start > 0)
                                {
                                    itemlist_start--;
                                    itemlist_end--;
                                }
                            }
                            waittime = 0.2f;
                        }
                    }


                    // RB jumps to the first equipment entry (id 21 to 98), selecting it on the
                    // page of eight that holds it. Example: the first such id at index 13 gives
                    // row 13 % 8 = 5 and the window 8 to 16. find_kanou stops later matches from
                    // moving the cursor again; if none exists nothing moves and no sound plays,
                    // though the cooldown is still reloaded.
                    if ((gpState.Buttons.RightShoulder == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyRB) == true)))
                    {
                        if (waittime <= 0)
                        {
                            int find_kanou = 0;
                            for (int i = 0; i < shozihin.Length; i++)
                            {
                                if ((shozihin[i] >= 21) && (shozihin[i] < 99) && (find_kanou == 0))
                                {
                                    find_kanou = 1;
                                    se_updown.Play(option_vol * 0.1f, 0, 0);
                                    yubi_y = i % 8;
                                    int yoyu = i / 8;
                                    itemlist_start = 0 + (yoyu * 8);
                                    itemlist_end = 8 + (yoyu * 8);

                                }
                            }
                            waittime = 0.2f;
                        }
                    }
                    // LB returns to the first page with the cursor on its top row.
                    if ((gpState.Buttons.LeftShoulder == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyLB) == true)))
                    {
                        if (waittime <= 0)
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_y = 0;
                            itemlist_start = 0;
                            itemlist_end = 8;
                            waittime = 0.2f;
                        }
                    }




                    // Outside the shop, A opens the action list for the selected entry: ItemRarity
                    // below 6 opens sub_screen 200 with the row saved in yubi_y_sub and the action
                    // cursor on 0, while 6 or more plays se_dame. The pad half of this test also
                    // needs keyctrl false, unlike most pad tests in this method.
                    if (shop_screen == 0)
                    {
                        if (((keyctrl == false) && (gpState.Buttons.A == ButtonState.Pressed)) || ((keyctrl == true) && (keyState.IsKeyDown(keyOk) == true)))
                        {
                            if ((waittime <= 0) && (shozihin[itemlist_start + yubi_y] < 99) && ((itemlist_start + yubi_y) < shozihin.Length))
                            {


                                int impitem_2 = ItemRarity(shozihin[itemlist_start + yubi_y]);
                                if (impitem_2 < 6)
                                {


                                    se_ok.Play(option_vol * 0.1f, 0, 0);

                                    yubi_y_sub = yubi_y;


                                    sub_screen = 200;
                                    yubi_y = 0;
                                }
                                else
                                {
                                    se_dame.Play(option_vol * 0.1f, 0, 0);
                                }
                                waittime = 0.3f;
                            }
                        }
                    }

                    // Inside the shop the same list sells: an unequipped, non-empty entry with
                    // ItemRarity below 6 opens the sell confirm (sub_screen 4) with sel_imp set to
                    // its id. Equipped entries cannot be chosen for sale.
                    if (shop_screen != 0)
                    {
                        if (((gpState.Buttons.A == ButtonState.Pressed)) || ((keyctrl == true) && (keyState.IsKeyDown(keyOk) == true)))
                        {
                            if ((waittime <= 0) && ((shozihin[itemlist_start + yubi_y] != 99) && (shozihin_soubi[itemlist_start + yubi_y] == 99)))
                            {

                                int impitem_2 = ItemRarity(shozihin[itemlist_start + yubi_y]);
                                if (impitem_2 < 6)
                                {

                                    se_ok.Play(option_vol * 0.1f, 0, 0);
                                    sel_imp = shozihin[itemlist_start + yubi_y];

                                    yubi_y_sub = yubi_y;

                                    sub_screen = 4;
                                    waittime = 0.3f;
                                }
                            }
                        }
                    }
                    // B goes back to the top menu outside the shop; in the shop it closes the list
                    // and returns to the shop front (shop_screen 100) on the game screen.
                    if ((gpState.Buttons.B == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyCancel) == true)))
                    {
                        if (waittime <= 0)
                        {
                            if (shop_screen == 0)
                            {
                                se_cansel.Play(option_vol * 0.1f, 0, 0);
                                yubi_y = 0;
                                sub_screen = 1;
                                waittime = 0.4f;
                            }
                            else
                            {
                                se_cansel.Play(option_vol * 0.1f, 0, 0);
                                yubi_y = 0;
                                fadein = 1200f;
                                fadein_f = false;
                                sub_screen = 0;
                                shop_screen = 100;
                                main_screen = true;
                                waittime = 0.4f;

                                if (levelup == true)
                                {
                                    levelup = false;
                                }

                            }
                        }
                    }
                }

                // Confirm for discard (3), sell (4) and use (22), each acting on
                // shozihin[itemlist_start + yubi_y]. Selling adds ItemPPrice to money and raises
                // over_limit by one, since it frees an entry for buying. Use decodes the value
                // from UseItemEffect: 10000s add to hp, 20000s to ki, 50000s raise hpmax, 60000s
                // kimax, 70000s atk, 80000s def, 90000s luk, and the small codes 1, 2 and 3 clear
                // parts of ijo or ijo2. heal_failed keeps the item when it had nothing to act on.
                if ((sub_screen == 3) || (sub_screen == 4) || (sub_screen == 22))
                {
                    if ((gpState.Buttons.A == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyOk) == true)))
                    {
                        if (waittime <= 0)
                        {
                            bool heal_failed = false;
                            if (sub_screen == 3)
                            {
                                se_suteru.Play(option_vol * 0.1f, 0, 0);
                            }
                            if (sub_screen == 4)
                            {
                                se_shoping.Play(option_vol * 0.1f, 0, 0);
                                money = money + ItemPPrice(shozihin[itemlist_start + yubi_y]);

                                over_limit++;
                            }

                            if (sub_screen == 22)
                            {
                                int imp_3;
                                // The code is fetched again rather than carried over from the
                                // action list, so the value returned now alone decides which stat
                                // changes.
                                imp_3 = UseItemEffect(shozihin[itemlist_start + yubi_y]);
                                if ((imp_3 >= 10000) && (imp_3 < 20000))
                                {
                                    se_kaifuku.Play(option_vol * 0.1f, 0, 0);


                                    // After the band offset is removed, 9999 means fill to the
                                    // maximum and any other amount is added and clamped. Example:
                                    // 10050 adds 50, so hp 80 with hpmax 100 ends at 100; 19999
                                    // sets hp to hpmax.
                                    imp_3 = imp_3 - 10000;
                                    if (imp_3 == 9999)
                                    {
                                        hp = hpmax;
                                    }
                                    else
                                    {
                                        hp = hp + imp_3;
                                        if (hp > hpmax)
                                        {
                                            hp = hpmax;
                                        }
                                    }

                                }
                                else if ((imp_3 >= 20000) && (imp_3 < 30000))
                                {
                                    se_kaifuku.Play(option_vol * 0.1f, 0, 0);

                                    imp_3 = imp_3 - 20000;
                                    if (imp_3 == 9999)
                                    {
                                        ki = kimax;
                                    }
                                    else
                                    {
                                        ki = ki + imp_3;
                                        if (ki > kimax)
                                        {
                                            ki = kimax;
                                        }
                                    }


                                }
                                else if ((imp_3 >= 50000) && (imp_3 < 60000))
                                {
                                    se_item_used.Play(option_vol * 0.1f, 0, 0);

                                    imp_3 = imp_3 - 50000;
                                    hpmax = hpmax + imp_3;
                                }
                                else if ((imp_3 >= 60000) && (imp_3 < 70000))
                                {
                                    se_item_used.Play(option_vol * 0.1f, 0, 0);

                                    imp_3 = imp_3 - 60000;
                                    kimax = kimax + imp_3;
                                }
                                else if ((imp_3 >= 70000) && (imp_3 < 80000))
                                {
                                    se_item_used.Play(option_vol * 0.1f, 0, 0);

                                    imp_3 = imp_3 - 70000;
                                    atk = atk + imp_3;
                                }
                                else if ((imp_3 >= 80000) && (imp_3 < 90000))
                                {
                                    se_item_used.Play(option_vol * 0.1f, 0, 0);

                                    imp_3 = imp_3 - 80000;
                                    def = def + imp_3;
                                }
                                else if ((imp_3 >= 90000) && (imp_3 < 100000))
                                {
                                    se_item_used.Play(option_vol * 0.1f, 0, 0);

                                    // luk is the only permanent raise with an upper bound, 10;
                                    // hpmax, kimax, atk and def are not clamped here.
                                    imp_3 = imp_3 - 90000;
                                    luk = luk + imp_3;
                                    if (luk > 10)
                                    {
                                        luk = 10;
                                    }
                                }
                                else if (imp_3 == 1)
                                {
                                    // ijo is handled as two flags, with 3 meaning both. Code 1
                                    // removes the 1 part (1 becomes 0, 3 becomes 2) and code 2
                                    // removes the 2 part (2 becomes 0, 3 becomes 1). If the part
                                    // it removes is not present, heal_failed is raised, so the
                                    // item is kept and se_dame plays instead.
                                    if (ijo == 1)
                                    {
                                        ijo = 0;
                                    }
                                    else if (ijo == 3)
                                    {
                                        ijo = 2;
                                    }
                                    else
                                    {
                                        heal_failed = true;
                                    }

                                    if (heal_failed == false)
                                    {
                                        se_item_used.Play(option_vol * 0.1f, 0, 0);

                                    }

                                }
                                else if (imp_3 == 2)
                                {
                                    if (ijo == 2)
                                    {
                                        ijo = 0;
                                    }
                                    else if (ijo == 3)
                                    {
                                        ijo = 1;
                                    }
                                    else
                                    {
                                        heal_failed = true;
                                    }

                                    if (heal_failed == false)
                                    {
                                        se_item_used.Play(option_vol * 0.1f, 0, 0);

                                    }


                                }
                                else if (imp_3 == 3)
                                {
                                    // Code 3 does the same for the 1 part of ijo2: 1 becomes 0, 3
                                    // becomes 2, anything else fails.
                                    if (ijo2 == 1)
                                    {
                                        ijo2 = 0;
                                    }
                                    else if (ijo2 == 3)
                                    {
                                        ijo2 = 2;
                                    }
                                    else
                                    {
                                        heal_failed = true;
                                    }

                                    if (heal_failed == false)
                                    {
                                        se_item_used.Play(option_vol * 0.1f, 0, 0);

                                    }


                                }

                            }
                            // Removal shifts every later entry one place to the left, together
                            // with its shozihin_soubi value, and leaves 99 at the end, so the list
                            // stays packed with no gaps. Example: 5, 7, 9, 99 with index 1 removed
                            // becomes 5, 9, 99, 99. Discard and sale never set heal_failed, so
                            // they always remove.
                            if (heal_failed == false)
                            {
                                shozihin[itemlist_start + yubi_y] = 99;

                                for (int i = itemlist_start + yubi_y; i < (shozihin.Length - 1); i++)
                                {
                                    shozihin[i] = shozihin[i + 1];
                                    shozihin[i + 1] = 99;

                                    shozihin_soubi[i] = shozihin_soubi[i + 1];
                                    shozihin_soubi[i + 1] = 99;
                                }
                            }
                            else if (heal_failed == true)
                            {
                                se_dame.Play(option_vol * 0.1f, 0, 0);
                            }

                            // Every confirm, including a failed use, returns to the item list.
                            sub_screen = 2;
                            waittime = 0.4f;

                        }
                    }
                    if ((gpState.Buttons.B == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyCancel) == true)))
                    {
                        if (waittime <= 0)
                        {
                            se_cansel.Play(option_vol * 0.1f, 0, 0);

                            sub_screen = 2;

                            waittime = 0.4f;
                        }
                    }
                }


                // Equip-slot picker (sub_screen 12) with yubi_ichi 0 to 4 laid out as a grid: 0 on
                // top, 1 and 2 below it on the left and right, 3 under 1 and 4 under 2. Any
                // non-zero stick value moves here, with no dead zone. These blocks need waittime
                // to be exactly 0 and every move reloads it, so the blocks that follow in the same
                // call do not move the cursor a second time.
                if (sub_screen == 12)
                {

                    if ((yubi_ichi == 0) && (waittime == 0))
                    {

                        // From 0, stick down with X at or left of zero goes to 1, and with X right
                        // of zero goes to 2.
                        if ((gpState.ThumbSticks.Left.Y < 0) && (gpState.ThumbSticks.Left.X <= 0))
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_ichi = 1;
                            waittime = 0.3f;
                            para_before_show = true;
                        }
                        if ((gpState.ThumbSticks.Left.Y < 0) && (gpState.ThumbSticks.Left.X > 0))
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_ichi = 2;
                            waittime = 0.3f;
                            para_before_show = true;
                        }

                        // Keyboard moves form an else-if chain so one combination picks one
                        // target: keyS with keyA or keyS alone goes to 1, keyS with keyD goes to
                        // 2.
                        if ((keyctrl == true) && (keyState.IsKeyDown(keyS) == true) && (keyctrl == true) && (keyState.IsKeyDown(keyA) == true))
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_ichi = 1;
                            waittime = 0.3f;
                            para_before_show = true;
                        }
                        else if ((keyctrl == true) && (keyState.IsKeyDown(keyS) == true) && (keyctrl == true) && (keyState.IsKeyDown(keyD) == true))
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_ichi = 2;
                            waittime = 0.3f;
                            para_before_show = true;
                        }
                        else if ((keyctrl == true) && (keyState.IsKeyDown(keyS) == true))
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_ichi = 1;
                            waittime = 0.3f;
                            para_before_show = true;
                        }


                    }

                    // From 1: up goes to 0, right to 2, and down or left to 3.
                    if ((yubi_ichi == 1) && (waittime == 0))
                    {

                        if (gpState.ThumbSticks.Left.Y > 0)
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_ichi = 0;
                            waittime = 0.3f;
                            para_before_show = true;
                        }
                        if (gpState.ThumbSticks.Left.X > 0)
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_ichi = 2;
                            waittime = 0.3f;
                            para_before_show = true;
                        }
                        if ((gpState.ThumbSticks.Left.Y < 0) && (gpState.ThumbSticks.Left.X <= 0))
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_ichi = 3;
                            waittime = 0.2f;
                            para_before_show = true;
                        }
                        if (gpState.ThumbSticks.Left.X < 0)
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_ichi = 3;
                            waittime = 0.2f;
                            para_before_show = true;
                        }

                        if ((keyctrl == true) && (keyState.IsKeyDown(keyW) == true))
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_ichi = 0;
                            waittime = 0.3f;
                            para_before_show = true;
                        }
                        else if ((keyctrl == true) && (keyState.IsKeyDown(keyD) == true))
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_ichi = 2;
                            waittime = 0.3f;
                            para_before_show = true;
                        }
                        else if ((keyctrl == true) && (keyState.IsKeyDown(keyS) == true))
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_ichi = 3;
                            waittime = 0.2f;
                            para_before_show = true;
                        }
                        else if ((keyctrl == true) && (keyState.IsKeyDown(keyA) == true))
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_ichi = 3;
                            waittime = 0.2f;
                            para_before_show = true;
                        }

                    }

                    // From 2: up goes to 0, left to 1, and down or right to 4.
                    if ((yubi_ichi == 2) && (waittime == 0))
                    {

                        if (gpState.ThumbSticks.Left.Y > 0)
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_ichi = 0;
                            waittime = 0.3f;
                            para_before_show = true;
                        }
                        if (gpState.ThumbSticks.Left.X < 0)
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_ichi = 1;
                            waittime = 0.3f;
                            para_before_show = true;
                        }

                        if ((gpState.ThumbSticks.Left.Y < 0) && (gpState.ThumbSticks.Left.X >= 0))
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_ichi = 4;
                            waittime = 0.3f;
                            para_before_show = true;
                        }
                        if (gpState.ThumbSticks.Left.X > 0)
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_ichi = 4;
                            waittime = 0.3f;
                            para_before_show = true;
                        }

                        if ((keyctrl == true) && (keyState.IsKeyDown(keyW) == true))
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_ichi = 0;
                            waittime = 0.3f;
                            para_before_show = true;
                        }
                        else if ((keyctrl == true) && (keyState.IsKeyDown(keyA) == true))
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_ichi = 1;
                            waittime = 0.3f;
                            para_before_show = true;
                        }
                        else if ((keyctrl == true) && (keyState.IsKeyDown(keyS) == true))
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_ichi = 4;
                            waittime = 0.3f;
                            para_before_show = true;
                        }
                        else if ((keyctrl == true) && (keyState.IsKeyDown(keyD) == true))
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_ichi = 4;
                            waittime = 0.3f;
                            para_before_show = true;
                        }


                    }

                    // Row 3 only leads back to 1, by up or right; row 4 below only leads back to
                    // 2, by up or left.
                    if ((yubi_ichi == 3) && (waittime == 0))
                    {

                        if ((gpState.ThumbSticks.Left.Y > 0) || (gpState.ThumbSticks.Left.X > 0))
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_ichi = 1;
                            waittime = 0.3f;
                            para_before_show = true;
                        }

                        if ((keyctrl == true) && (keyState.IsKeyDown(keyW) == true))
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_ichi = 1;
                            waittime = 0.3f;
                            para_before_show = true;
                        }
                        else if ((keyctrl == true) && (keyState.IsKeyDown(keyD) == true))
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_ichi = 1;
                            waittime = 0.3f;
                            para_before_show = true;
                        }

                    }

                    if ((yubi_ichi == 4) && (waittime == 0))
                    {

                        if ((gpState.ThumbSticks.Left.Y > 0) || (gpState.ThumbSticks.Left.X < 0))
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_ichi = 2;
                            waittime = 0.3f;
                            para_before_show = true;
                        }
                        if ((keyctrl == true) && (keyState.IsKeyDown(keyW) == true))
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_ichi = 2;
                            waittime = 0.3f;
                            para_before_show = true;
                        }
                        else if ((keyctrl == true) && (keyState.IsKeyDown(keyA) == true))
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            yubi_ichi = 2;
                            waittime = 0.3f;
                            para_before_show = true;
                        }

                    }



                    ///比較表示
                    if (para_before_show == true)
                    {



                        // Preview: SoubiCheck_Before is called with the highlighted slot, then the
                        // selected item's bonuses are added to the *_before totals. The slot's
                        // soubi_kanou_* value picks the table: 0 means the item cannot go there
                        // and nothing is computed, 1 uses the soubi_item_*_plus tables and 2 the
                        // *_plusb tables. Tables are indexed by sel_imp - 20, so id 21 reads entry
                        // 1. Slots 1 and 2 both read soubi_kanou_body.
                        para_before_show = false;

                        if (yubi_ichi == 0)
                        {
                            if (soubi_kanou_head > 0)
                            {
                                SoubiCheck_Before(yubi_ichi);

                                if (soubi_kanou_head == 1)
                                {
                                    hpmax_before = hpmax_before + soubi_item_hp_plus[sel_imp - 20];
                                    kimax_before = kimax_before + soubi_item_ki_plus[sel_imp - 20];
                                    atk_before = atk_before + soubi_item_atk_plus[sel_imp - 20];
                                    def_before = def_before + soubi_item_def_plus[sel_imp - 20];
                                    luk_before = luk_before + soubi_item_luk_plus[sel_imp - 20];
                                }
                                if (soubi_kanou_head == 2)
                                {
                                    hpmax_before = hpmax_before + soubi_item_hp_plusb[sel_imp - 20];
                                    kimax_before = kimax_before + soubi_item_ki_plusb[sel_imp - 20];
                                    atk_before = atk_before + soubi_item_atk_plusb[sel_imp - 20];
                                    def_before = def_before + soubi_item_def_plusb[sel_imp - 20];
                                    luk_before = luk_before + soubi_item_luk_plusb[sel_imp - 20];
                                }
                            }
                        }
                        if (yubi_ichi == 1)
                        {
                            if (soubi_kanou_body > 0)
                            {
                                SoubiCheck_Before(yubi_ichi);

                                if (soubi_kanou_body == 1)
                                {
                                    hpmax_before = hpmax_before + soubi_item_hp_plus[sel_imp - 20];
                                    kimax_before = kimax_before + soubi_item_ki_plus[sel_imp - 20];
                                    atk_before = atk_before + soubi_item_atk_plus[sel_imp - 20];
                                    def_before = def_before + soubi_item_def_plus[sel_imp - 20];
                                    luk_before = luk_before + soubi_item_luk_plus[sel_imp - 20];
                                }
                                if (soubi_kanou_body == 2)
                                {
                                    hpmax_before = hpmax_before + soubi_item_hp_plusb[sel_imp - 20];
                                    kimax_before = kimax_before + soubi_item_ki_plusb[sel_imp - 20];
                                    atk_before = atk_before + soubi_item_atk_plusb[sel_imp - 20];
                                    def_before = def_before + soubi_item_def_plusb[sel_imp - 20];
                                    luk_before = luk_before + soubi_item_luk_plusb[sel_imp - 20];
                                }
                            }
                        }
                        if (yubi_ichi == 2)
                        {
                            if (soubi_kanou_body > 0)
                            {
                                SoubiCheck_Before(yubi_ichi);

                                if (soubi_kanou_body == 1)
                                {
                                    hpmax_before = hpmax_before + soubi_item_hp_plus[sel_imp - 20];
                                    kimax_before = kimax_before + soubi_item_ki_plus[sel_imp - 20];
                                    atk_before = atk_before + soubi_item_atk_plus[sel_imp - 20];
                                    def_before = def_before + soubi_item_def_plus[sel_imp - 20];
                                    luk_before = luk_before + soubi_item_luk_plus[sel_imp - 20];
                                }
                                if (soubi_kanou_body == 2)
                                {
                                    hpmax_before = hpmax_before + soubi_item_hp_plusb[sel_imp - 20];
                                    kimax_before = kimax_before + soubi_item_ki_plusb[sel_imp - 20];
                                    atk_before = atk_before + soubi_item_atk_plusb[sel_imp - 20];
                                    def_before = def_before + soubi_item_def_plusb[sel_imp - 20];
                                    luk_before = luk_before + soubi_item_luk_plusb[sel_imp - 20];
                                }
                            }
                        }


                        if (yubi_ichi == 3)
                        {
                            if (soubi_kanou_handR > 0)
                            {
                                SoubiCheck_Before(yubi_ichi);

                                if (soubi_kanou_handR == 1)
                                {
                                    hpmax_before = hpmax_before + soubi_item_hp_plus[sel_imp - 20];
                                    kimax_before = kimax_before + soubi_item_ki_plus[sel_imp - 20];
                                    atk_before = atk_before + soubi_item_atk_plus[sel_imp - 20];
                                    def_before = def_before + soubi_item_def_plus[sel_imp - 20];
                                    luk_before = luk_before + soubi_item_luk_plus[sel_imp - 20];
                                }
                                if (soubi_kanou_handR == 2)
                                {
                                    hpmax_before = hpmax_before + soubi_item_hp_plusb[sel_imp - 20];
                                    kimax_before = kimax_before + soubi_item_ki_plusb[sel_imp - 20];
                                    atk_before = atk_before + soubi_item_atk_plusb[sel_imp - 20];
                                    def_before = def_before + soubi_item_def_plusb[sel_imp - 20];
                                    luk_before = luk_before + soubi_item_luk_plusb[sel_imp - 20];
                                }
                            }
                        }
                        if (yubi_ichi == 4)
                        {
                            if (soubi_kanou_handL > 0)
                            {
                                SoubiCheck_Before(yubi_ichi);

                                if (soubi_kanou_handL == 1)
                                {
                                    hpmax_before = hpmax_before + soubi_item_hp_plus[sel_imp - 20];
                                    kimax_before = kimax_before + soubi_item_ki_plus[sel_imp - 20];
                                    atk_before = atk_before + soubi_item_atk_plus[sel_imp - 20];
                                    def_before = def_before + soubi_item_def_plus[sel_imp - 20];
                                    luk_before = luk_before + soubi_item_luk_plus[sel_imp - 20];
                                }
                                if (soubi_kanou_handL == 2)
                                {
                                    hpmax_before = hpmax_before + soubi_item_hp_plusb[sel_imp - 20];
                                    kimax_before = kimax_before + soubi_item_ki_plusb[sel_imp - 20];
                                    atk_before = atk_before + soubi_item_atk_plusb[sel_imp - 20];
                                    def_before = def_before + soubi_item_def_plusb[sel_imp - 20];
                                    luk_before = luk_before + soubi_item_luk_plusb[sel_imp - 20];
                                }
                            }
                        }




                    }









                    // Equipping repeats the preview arithmetic on the real stats: SoubiCheck is
                    // called with the slot first, then the bonuses for sel_imp are added, hp and
                    // ki are clamped, the slot's body_set_* field takes sel_imp and the entry's
                    // shozihin_soubi value records the slot code, the same code the action list's
                    // row 1 reads. A slot the item cannot take leaves the picker open, with only
                    // the cooldown and ItemSPAbilities run.
                    if ((gpState.Buttons.A == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyOk) == true)))
                    {
                        if (waittime <= 0)
                        {

                            // The sound uses the same five conditions as the branches below, so it
                            // plays only when one of them equips.
                            if (((yubi_ichi == 0) && (soubi_kanou_head > 0)) || ((yubi_ichi == 1) && (soubi_kanou_body > 0)) || ((yubi_ichi == 2) && (soubi_kanou_body > 0)) || ((yubi_ichi == 3) && (soubi_kanou_handR > 0)) || ((yubi_ichi == 4) && (soubi_kanou_handL > 0)))
                            {
                                se_plugin.Play(option_vol * 0.1f, 0, 0);
                            }

                            if ((yubi_ichi == 0) && (soubi_kanou_head > 0))
                            {

                                SoubiCheck(yubi_ichi);

                                if (soubi_kanou_head == 1)
                                {
                                    hpmax = hpmax + soubi_item_hp_plus[sel_imp - 20];
                                    kimax = kimax + soubi_item_ki_plus[sel_imp - 20];
                                    atk = atk + soubi_item_atk_plus[sel_imp - 20];
                                    def = def + soubi_item_def_plus[sel_imp - 20];
                                    luk = luk + soubi_item_luk_plus[sel_imp - 20];
                                }
                                if (soubi_kanou_head == 2)
                                {
                                    hpmax = hpmax + soubi_item_hp_plusb[sel_imp - 20];
                                    kimax = kimax + soubi_item_ki_plusb[sel_imp - 20];
                                    atk = atk + soubi_item_atk_plusb[sel_imp - 20];
                                    def = def + soubi_item_def_plusb[sel_imp - 20];
                                    luk = luk + soubi_item_luk_plusb[sel_imp - 20];
                                }

                                if (hp > hpmax)
                                {
                                    hp = hpmax;
                                }
                                if (ki > kimax)
                                {
                                    ki = kimax;
                                }


                                // body_set_head stores the id for slot 0; slots 1 to 4 use
                                // body_set_body1, body_set_body2, body_set_handR and
                                // body_set_handL, matching the codes 1 to 4 written into
                                // shozihin_soubi.
                                body_set_head = sel_imp;
                                shozihin_soubi[itemlist_start + yubi_y] = 0;

                                sub_screen = 2;
                            }
                            if ((yubi_ichi == 1) && (soubi_kanou_body > 0))
                            {

                                SoubiCheck(yubi_ichi);


                                if (soubi_kanou_body == 1)
                                {
                                    hpmax = hpmax + soubi_item_hp_plus[sel_imp - 20];
                                    kimax = kimax + soubi_item_ki_plus[sel_imp - 20];
                                    atk = atk + soubi_item_atk_plus[sel_imp - 20];
                                    def = def + soubi_item_def_plus[sel_imp - 20];
                                    luk = luk + soubi_item_luk_plus[sel_imp - 20];
                                }
                                if (soubi_kanou_body == 2)
                                {
                                    hpmax = hpmax + soubi_item_hp_plusb[sel_imp - 20];
                                    kimax = kimax + soubi_item_ki_plusb[sel_imp - 20];
                                    atk = atk + soubi_item_atk_plusb[sel_imp - 20];
                                    def = def + soubi_item_def_plusb[sel_imp - 20];
                                    luk = luk + soubi_item_luk_plusb[sel_imp - 20];
                                }

                                if (hp > hpmax)
                                {
                                    hp = hpmax;
                                }
                                if (ki > kimax)
                                {
                                    ki = kimax;
                                }


                                body_set_body1 = sel_imp;
                                shozihin_soubi[itemlist_start + yubi_y] = 1;

                                sub_screen = 2;
                            }
                            if ((yubi_ichi == 2) && (soubi_kanou_body > 0))
                            {

                                SoubiCheck(yubi_ichi);


                                if (soubi_kanou_body == 1)
                                {
                                    hpmax = hpmax + soubi_item_hp_plus[sel_imp - 20];
                                    kimax = kimax + soubi_item_ki_plus[sel_imp - 20];
                                    atk = atk + soubi_item_atk_plus[sel_imp - 20];
                                    def = def + soubi_item_def_plus[sel_imp - 20];
                                    luk = luk + soubi_item_luk_plus[sel_imp - 20];
                                }
                                if (soubi_kanou_body == 2)
                                {
                                    hpmax = hpmax + soubi_item_hp_plusb[sel_imp - 20];
                                    kimax = kimax + soubi_item_ki_plusb[sel_imp - 20];
                                    atk = atk + soubi_item_atk_plusb[sel_imp - 20];
                                    def = def + soubi_item_def_plusb[sel_imp - 20];
                                    luk = luk + soubi_item_luk_plusb[sel_imp - 20];
                                }

                                if (hp > hpmax)
                                {
                                    hp = hpmax;
                                }
                                if (ki > kimax)
                                {
                                    ki = kimax;
                                }


                                body_set_body2 = sel_imp;
                                shozihin_soubi[itemlist_start + yubi_y] = 2;

                                sub_screen = 2;
                            }

                            if ((yubi_ichi == 3) && (soubi_kanou_handR > 0))
                            {

                                SoubiCheck(yubi_ichi);
                                if (soubi_kanou_handR == 1)
                                {
                                    hpmax = hpmax + soubi_item_hp_plus[sel_imp - 20];
                                    kimax = kimax + soubi_item_ki_plus[sel_imp - 20];
                                    atk = atk + soubi_item_atk_plus[sel_imp - 20];
                                    def = def + soubi_item_def_plus[sel_imp - 20];
                                    luk = luk + soubi_item_luk_plus[sel_imp - 20];
                                }
                                if (soubi_kanou_handR == 2)
                                {
                                    hpmax = hpmax + soubi_item_hp_plusb[sel_imp - 20];
                                    kimax = kimax + soubi_item_ki_plusb[sel_imp - 20];
                                    atk = atk + soubi_item_atk_plusb[sel_imp - 20];
                                    def = def + soubi_item_def_plusb[sel_imp - 20];
                                    luk = luk + soubi_item_luk_plusb[sel_imp - 20];
                                }

                                if (hp > hpmax)
                                {
                                    hp = hpmax;
                                }
                                if (ki > kimax)
                                {
                                    ki = kimax;
                                }


                                body_set_handR = sel_imp;
                                shozihin_soubi[itemlist_start + yubi_y] = 3;

                                sub_screen = 2;
                            }
                            if ((yubi_ichi == 4) && (soubi_kanou_handL > 0))
                            {

                                SoubiCheck(yubi_ichi);
                                if (soubi_kanou_handL == 1)
                                {
                                    hpmax = hpmax + soubi_item_hp_plus[sel_imp - 20];
                                    kimax = kimax + soubi_item_ki_plus[sel_imp - 20];
                                    atk = atk + soubi_item_atk_plus[sel_imp - 20];
                                    def = def + soubi_item_def_plus[sel_imp - 20];
                                    luk = luk + soubi_item_luk_plus[sel_imp - 20];
                                }
                                if (soubi_kanou_handL == 2)
                                {
                                    hpmax = hpmax + soubi_item_hp_plusb[sel_imp - 20];
                                    kimax = kimax + soubi_item_ki_plusb[sel_imp - 20];
                                    atk = atk + soubi_item_atk_plusb[sel_imp - 20];
                                    def = def + soubi_item_def_plusb[sel_imp - 20];
                                    luk = luk + soubi_item_luk_plusb[sel_imp - 20];
                                }

                                if (hp > hpmax)
                                {
                                    hp = hpmax;
                                }
                                if (ki > kimax)
                                {
                                    ki = kimax;
                                }


                                body_set_handL = sel_imp;
                                shozihin_soubi[itemlist_start + yubi_y] = 4;

                                sub_screen = 2;
                            }

                            // The clamps run again after all slot branches, and ItemSPAbilities
                            // runs last, after every stat change, even when nothing was equipped.
                            waittime = 0.4f;

                            if (hp > hpmax)
                            {
                                hp = hpmax;
                            }
                            if (ki > kimax)
                            {
                                ki = kimax;
                            }
                            ItemSPAbilities();
                        }

                    }


                    // B leaves the picker without equipping anything.
                    if ((gpState.Buttons.B == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyCancel) == true)))
                    {
                        if (waittime <= 0)
                        {
                            se_cansel.Play(option_vol * 0.1f, 0, 0);

                            sub_screen = 2;

                            waittime = 0.4f;
                        }
                    }

                }
            }



            //ここからメイン画面時動作(なにか開けた時もこれより前)
            if (main_screen)
            {

                // Holding RB on stage 4 or later, while play is free, shows the exits when
                // teki_total is 0 and otherwise starts mada_dame_time2. map_exit_key records
                // whether RB counted this frame; once it does not, the display is cleared and, if
                // it had been showing, openeyes_time starts.
                bool map_exit_key = false;
                if ((!paused) && (hp > 0) && (sub_screen == 0) && (shop_screen == 0) && (stage >= 4) && (main_msg_time == 0) && (ALL_STOP == 0) && (ivt_time == 0) && (opening_demo == 0) && (ending_fg == false))
                {
                    if ((gpState.Buttons.RightShoulder == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyRB) == true)))
                    {
                        map_exit_key = true;
                        if (teki_total == 0)
                        {
                            if (map_exit_show == false)
                            {
                                // map_exit_time starts only on the frame the display turns on, so
                                // holding RB does not restart it.
                                map_exit_time = 0.0001f;
                            }
                            mada_dame_time2 = 0f;
                            map_exit_show = true;

                        }
                        else
                        {
                            mada_dame_time2 = 0.0001f;
                            map_exit_show = false;
                        }
                    }
                }
                if (map_exit_key == false)
                {
                    if (map_exit_show == true)
                    {
                        openeyes_time = 0.0001f;
                    }
                    mada_dame_time2 = 0f;
                    map_exit_show = false;
                }


                ////セリフ出しっぱなし防止
                if ((!paused) && (main_msg_time > 0) && (waittime <= 0) && (ALL_STOP == 0))
                {
                    // Message reveal count: main_msg_time * 0.015 characters of main_msg are
                    // counted, capped at its length, and the remainder spills into main_msg2.
                    // Example: main_msg_time 1000 gives 15; with a 10-character main_msg, 5
                    // characters of main_msg2 are counted. The surrounding tests skip counting
                    // during the stage 4 messages tied to ivtfg[59] and while ivtfg[58] is 99,
                    // leaving both counts at 0.
                    int main_msg_count = 0;
                    int main_msg_count2 = 0;



                    if ((stage != 4) || (waittime > 0) || ((ivtfg[59] != 0) && (ivtfg[59] != 1)))
                    {
                        if ((stage != 4) || ((ivtfg[59] != 2) || (waittime > 0)))
                        {
                            if ((ivtfg[58] != 99) || (waittime > 0))
                            {
                                main_msg_count = (int)(main_msg_time * 0.015f);
                                if (main_msg_count > main_msg.Length)
                                {
                                    main_msg_count = main_msg.Length;
                                }


                                // main_msg2 is counted only once main_msg has been fully counted.
                                if ((main_msg2.Length > 0) && (main_msg_count == main_msg.Length))
                                {
                                    main_msg_count2 = (int)(main_msg_time * 0.015f) - main_msg_count;
                                    if (main_msg_count2 > main_msg2.Length)
                                    {
                                        main_msg_count2 = main_msg2.Length;
                                    }
                                }

                            }
                        }
                    }



                    /////セリフすっ飛ばしや取り消し
                    if ((gpState.Buttons.A == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyOk) == true)))
                    {
                        // A on a message: on stage 4, ivtfg[59] steps through 0, 1 and 2, the
                        // first two presses setting main_msg_time to 0.001 and the third closing
                        // the message; ivtfg[58] at 99 goes to 100 and closes. Any other message
                        // closes only once fully counted; otherwise main_msg_time jumps to 20000,
                        // which is 300 characters at 0.015, so the whole text shows in one press.
                        if ((stage == 4) && (waittime <= 0) && ((ivtfg[59] == 0) || (ivtfg[59] == 1)))
                        {
                            ivtfg[59]++;
                            // 0.001 instead of 0 keeps main_msg_time above zero, so this block
                            // still runs for the next press, while 0 would end it.
                            main_msg_time = 0.001f;
                            waittime = 0.3f;
                            main_msg = "";
                            se_ok.Play(option_vol * 0.1f, 0, 0);
                        }
                        else if ((stage == 4) && (ivtfg[59] == 2) && (waittime <= 0))
                        {
                            ivtfg[59]++;
                            main_msg_time = 0f;
                            waittime = 0.3f;
                            main_msg = "";
                            se_ok.Play(option_vol * 0.1f, 0, 0);
                        }
                        else if ((ivtfg[58] == 99) && (waittime <= 0))
                        {
                            ivtfg[58]++;
                            main_msg_time = 0f;
                            waittime = 0.3f;
                            main_msg = "";
                            se_ok.Play(option_vol * 0.1f, 0, 0);
                        }
                        else
                        {
                            if (((main_msg_count == main_msg.Length)) && ((main_msg_count2 == main_msg2.Length) || (main_msg2.Length == 0)))
                            {
                                main_msg_time = 0;
                                main_msg = "";
                                main_msg2 = "";
                                waittime = 0.3f;
                                se_ok.Play(option_vol * 0.1f, 0, 0);
                            }
                            else
                            {
                                main_msg_time = 20000f;
                                waittime = 0.3f;
                            }
                        }
                    }


                }
                ////



                /////キー突っ込み
                if ((ki < kimax) && (hp > 0) && (shop_screen == 0) && (save_screen == 0))//メニュー系いろいろのとき
                {
                    // Quick use with X or keyKI, allowed only while ki is below kimax and the
                    // player is free. The whole list is scanned: the first entry whose
                    // UseItemEffect falls in 20000 to 29999 is applied as in the use confirm and
                    // set to 99 in both arrays, and KI_nokori counts the other such entries found.
                    // Example: three matching entries leave KI_nokori at 2. The freed entry is not
                    // packed here; the sort when the menu opens moves it behind smaller ids.
                    if ((gpState.Buttons.X == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyKI) == true)))
                    {
                        if ((waittime <= 0) && (ALL_STOP == 0) && (ivt_time == 0) && (opening_demo == 0) && (AIM_mode == false) && (AIM_kirikae == false) && (jump_fg == false) && (highspeed == 0) && (Ki_X_time == 0))
                        {

                            KI_nokori = 0;
                            bool kizero = false;
                            int imp;
                            for (int i = 0; i < shozihin.Length; i++)
                            {
                                imp = UseItemEffect(shozihin[i]);

                                if ((imp >= 20000) && (imp <= 29999))
                                {
                                    KI_nokori++;
                                    if (kizero == false)
                                    {
                                        KI_nokori--;
                                        kizero = true;

                                        se_kaifuku.Play(option_vol * 0.1f, 0, 0);
                                        waittime = 0.3f;


                                        // Ki_X_time 0.001 starts its timer, and this block needs
                                        // Ki_X_time at 0, so another quick use waits until that
                                        // timer is back at 0.
                                        Ki_X_time = 0.001f;



                                        imp = imp - 20000;

                                        if (imp == 9999)
                                        {
                                            ki = kimax;
                                        }
                                        else
                                        {
                                            ki = ki + imp;
                                            if (ki > kimax)
                                            {
                                                ki = kimax;
                                            }

                                        }


                                        msg_usedkey = shozihin[i];
                                        msg_usedkey_timer = 0.01f;

                                        shozihin[i] = 99;
                                        shozihin_soubi[i] = 99;

                                    }
                                }
                            }


                            // No matching entry: se_dame plays and the cooldown is reloaded.
                            if (kizero == false)
                            {


                                waittime = 0.3f;
                                se_dame.Play(option_vol * 0.1f, 0, 0);

                            }


                        }
                    }
                }

                //メニュー
                if ((hp > 0) && (shop_screen == 0) && (save_screen == 0))
                {
                    // B opens the menu from the game screen once the player is free and ivtfg[59]
                    // is above 0; high speed is ended first. Array.Sort orders shozihin by id and
                    // moves each shozihin_soubi value with its item, so equip codes stay attached
                    // and emptied entries (99) sort after every smaller id. The menu opens on row
                    // 0 with fadein at 0.001 and clip4 playing.
                    if ((gpState.Buttons.B == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyCancel) == true)))
                    {
                        if ((waittime <= 0) && (ALL_STOP == 0) && (ivt_time == 0) && (opening_demo == 0) && (ivtfg[59] > 0)
                            && (!paused) && (main_msg_time == 0))
                        {
                            if (highspeed > 0)
                            {
                                se_highspeed_end.Play(option_vol * 0.1f, 0, 0);
                                highspeed = 0;
                            }

                            Array.Sort(shozihin, shozihin_soubi);

                            se_menu.Play(option_vol * 0.1f, 0, 0);
                            fadein = 0.001f;
                            fadein_f = true;
                            main_screen = false;
                            sub_screen = 1;
                            waittime = 0.2f;
                            showbody = false;
                            yubi_y = 0;

                            animationPlayer.StartClip(clip4);
                            anim_ptn = 4;
                            stopanim_time = 0.001f;
                            stopanim_ptn = 0;




                        }
                    }
                }


                //コインショップ
                if (shop_screen == 100)
                {
                    // Shop front (shop_screen 100), rows 0 to 2. Row 0 opens the goods list, row 1
                    // opens the item list (sub_screen 2) while shop_screen stays 100, which is
                    // what switches that list's A to the sell confirm, and row 2 leaves.
                    if (((gpState.ThumbSticks.Left.Y < -0.2) || ((keyctrl == true) && (keyState.IsKeyDown(keyS) == true))))
                    {
                        if (waittime <= 0)
                        {
                            yubi_y++;
                            if (yubi_y >= 2)
                            {
                                yubi_y = 2;
                            }
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            waittime = 0.2f;
                        }
                    }
                    if (((gpState.ThumbSticks.Left.Y > 0.2) || ((keyctrl == true) && (keyState.IsKeyDown(keyW) == true))))
                    {
                        if (waittime <= 0)
                        {
                            yubi_y--;
                            if (yubi_y <= 0)
                            {
                                yubi_y = 0;
                            }
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            waittime = 0.2f;
                        }
                    }

                    if ((gpState.Buttons.A == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyOk) == true)))
                    {
                        if (waittime <= 0)
                        {
                            if (yubi_y == 0)
                            {
                                se_ok.Play(option_vol * 0.1f, 0, 0);
                                yubi_y = 0;
                                shop_screen = 1;
                                waittime = 0.3f;
                            }
                            if (yubi_y == 1)
                            {
                                se_ok.Play(option_vol * 0.1f, 0, 0);
                                yubi_y = 0;
                                itemlist_start = 0;
                                itemlist_end = 8;
                                fadein = 900f;
                                fadein_f = true;
                                main_screen = false;
                                sub_screen = 2;
                                waittime = 0.5f;
                            }
                            if (yubi_y == 2)
                            {
                                yubi_y = 0;
                                se_cansel.Play(option_vol * 0.1f, 0, 0);
                                shop_screen = 0;
                                waittime = 0.3f;
                            }
                        }
                    }

                    if ((gpState.Buttons.B == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyCancel) == true)))
                    {
                        if (waittime <= 0)
                        {
                            yubi_y = 0;
                            se_cansel.Play(option_vol * 0.1f, 0, 0);
                            shop_screen = 0;
                            waittime = 0.3f;
                        }
                    }

                }


                //ここから二画面のうち、商品画面
                if (shop_screen == 1)
                {
                    if ((gpState.Buttons.B == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyCancel) == true)))
                    {
                        if (waittime <= 0)
                        {
                            se_cansel.Play(option_vol * 0.1f, 0, 0);
                            shop_screen = 100;
                            yubi_y = 0;
                            waittime = 0.3f;
                        }
                    }

                    // Buying needs a real item (not 99), ItemPrice no more than money, and
                    // over_limit above 0, where over_limit is the count of empty entries made when
                    // the shop opened. The quantity screen starts at 1.
                    if ((gpState.Buttons.A == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyOk) == true)))
                    {
                        if ((waittime <= 0) && (shohin[yubi_y] != 99) && (ItemPrice(shohin[yubi_y]) <= money) && (over_limit > 0))
                        {
                            se_ok.Play(option_vol * 0.1f, 0, 0);
                            quantity = 1;
                            shop_screen = 2;
                            waittime = 0.3f;
                        }
                    }

                    // Seven goods rows, 0 to 6; the step sound plays only when the cursor actually
                    // moved.
                    if (((gpState.ThumbSticks.Left.Y < -0.2) || ((keyctrl == true) && (keyState.IsKeyDown(keyS) == true))))
                    {
                        if (waittime <= 0)
                        {
                            yubi_y++;
                            if (yubi_y == 7)
                            {
                                yubi_y = 6;
                            }
                            else
                            {
                                se_updown.Play(option_vol * 0.1f, 0, 0);
                            }
                            waittime = 0.2f;
                        }
                    }
                    if (((gpState.ThumbSticks.Left.Y > 0.2) || ((keyctrl == true) && (keyState.IsKeyDown(keyW) == true))))
                    {
                        if (waittime <= 0)
                        {
                            yubi_y--;
                            if (yubi_y == -1)
                            {
                                yubi_y = 0;
                            }
                            else
                            {
                                se_updown.Play(option_vol * 0.1f, 0, 0);
                            }
                            waittime = 0.2f;
                        }
                    }
                }


                if (shop_screen == 2)
                {

                    // Quantity: down lowers it but not below 1; up raises it only if one more
                    // still fits both the money and the free entries. Example: price 30, money 100
                    // and over_limit 5 stop the quantity at 3, because 4 would cost 120.
                    if (((gpState.ThumbSticks.Left.Y < -0.2) || ((keyctrl == true) && (keyState.IsKeyDown(keyS) == true))))
                    {
                        if (waittime <= 0)
                        {
                            quantity--;
                            if (quantity < 1)
                            {
                                quantity = 1;
                            }
                            else
                            {
                                se_updown.Play(option_vol * 0.1f, 0, 0);
                            }
                            waittime = 0.2f;
                        }
                    }

                    if (((gpState.ThumbSticks.Left.Y > 0.2) || ((keyctrl == true) && (keyState.IsKeyDown(keyW) == true))))
                    {
                        if ((waittime <= 0) && (ItemPrice(shohin[yubi_y]) * (quantity + 1) <= money) && (quantity + 1 <= over_limit))
                        {
                            se_updown.Play(option_vol * 0.1f, 0, 0);
                            quantity++;
                            waittime = 0.2f;
                        }
                    }


                    if ((gpState.Buttons.B == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyCancel) == true)))
                    {
                        if (waittime <= 0)
                        {
                            se_cansel.Play(option_vol * 0.1f, 0, 0);
                            shop_screen = 1;
                            waittime = 0.3f;
                        }
                    }
                    // Purchase: money drops by price times quantity and the items are written into
                    // the last quantity entries of shozihin, counting back from the end, with no
                    // equip code. This relies on empty entries sitting at the end, which the sort
                    // at shop opening arranges; the sort here then moves the new items among the
                    // rest. Example: 20 entries, 12 used, buying 2 fills entries 19 and 18 and
                    // over_limit goes from 8 to 6.
                    if (shohin[yubi_y] != 99)
                    {
                        if ((gpState.Buttons.A == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyOk) == true)))
                        {
                            if (waittime <= 0)
                            {
                                se_shoping.Play(option_vol * 0.1f, 0, 0);
                                shop_screen = 1;
                                money = money - (ItemPrice(shohin[yubi_y]) * quantity);
                                for (int i = 0; i < quantity; i++)
                                {
                                    shozihin[shozihin.Length - 1 - i] = shohin[yubi_y];
                                    shozihin_soubi[shozihin.Length - 1 - i] = 99;
                                }
                                Array.Sort(shozihin, shozihin_soubi);
                                over_limit = over_limit - quantity;
                                waittime = 0.3f;
                            }
                        }
                    }
                }


                //無くてもできんじゃね？
                if (shop_screen == 0)
                {
                    // A on the game screen with no shop open runs field interactions. It waits
                    // until neither pickup notice is showing (get_gold_timer and get_item_timer at
                    // 0 or past 1500) and nothing is paused, shown as a message, stopped by
                    // ALL_STOP or running an event. Looting, the exit in open_wait, talking and
                    // the container at takara_openable are then tried in that order, each under
                    // its own condition.
                    if ((gpState.Buttons.A == ButtonState.Pressed) || ((keyctrl == true) && (keyState.IsKeyDown(keyOk) == true)))
                    {
                        if (waittime <= 0)
                        {

                            if ((get_gold_timer == 0) || (get_gold_timer > 1500))
                            {
                                if ((get_item_timer == 0) || (get_item_timer > 1500))
                                {

                                    if ((!paused) && (main_msg_time == 0) && (ALL_STOP == 0) && (ivt_time == 0))
                                    {


                                        // Looting needs shitai_fg on a target (not 99) with no
                                        // container, exit or talk available. over_limit is
                                        // recounted as the entries from the first 99 to the end,
                                        // and dame_msg_timer stays at 0.001 only when no entry is
                                        // free. The item is taken only if there is room, gold
                                        // always; each is then set to 99 or 0 so it cannot be
                                        // taken twice, and se_item_get plays once even when both
                                        // are taken.
                                        if (((shitai_fg != 99) && (takara_openable == 99) && (open_wait == false) && (shonin_talkable == false)))
                                        {
                                            waittime = 0.5f;

                                            over_limit = 0;
                                            over_limit_show = false;
                                            int imp = 0;
                                            dame_msg_timer = 0.001f;
                                            for (int i = 0; i < shozihin.Length; i++)
                                            {
                                                if ((shozihin[i] == 99) && (imp == 0))
                                                {
                                                    over_limit = shozihin.Length - i;
                                                    imp = 1;
                                                    dame_msg_timer = 0f;
                                                }
                                            }

                                            // se_dame_play_time lets the failure sound play only
                                            // while it is 0 and is set to 0.001 either way, so
                                            // repeated presses do not stack the sound.
                                            if ((over_limit == 0) && (teki_shitai_item[shitai_fg] != 99))
                                            {
                                                if (se_dame_play_time == 0f)
                                                {
                                                    se_dame.Play(option_vol * 0.1f, 0, 0);
                                                }
                                                se_dame_play_time = 0.001f;

                                                over_limit_show = true;
                                            }
                                            bool get_item_fg = false;
                                            if ((over_limit > 0) && (teki_shitai_item[shitai_fg] != 99))
                                            {
                                                imp = 0;
                                                for (int i = 0; i < shozihin.Length; i++)
                                                {
                                                    if ((shozihin[i] == 99) && (imp == 0))
                                                    {
                                                        shozihin[i] = teki_shitai_item[shitai_fg];
                                                        shozihin_soubi[i] = 99;
                                                        get_item = teki_shitai_item[shitai_fg];
                                                        get_item_timer = 0.001f;
                                                        teki_shitai_item[shitai_fg] = 99;

                                                        over_limit--;
                                                        imp = 1;


                                                        se_item_get.Play(option_vol * 0.1f, 0, 0);
                                                        get_item_fg = true;
                                                    }
                                                }
                                            }



                                            if (teki_shitai_gold[shitai_fg] > 0)
                                            {
                                                money = money + teki_shitai_gold[shitai_fg];
                                                get_gold = teki_shitai_gold[shitai_fg];
                                                get_gold_timer = 0.001f;
                                                teki_shitai_gold[shitai_fg] = 0;

                                                if (get_item_fg == false)
                                                {
                                                    se_item_get.Play(option_vol * 0.1f, 0, 0);
                                                }
                                            }


                                        }

                                        // Exit held in open_wait, unless tsukamareta is set. With
                                        // teki_total above 0 and map_notesc set, the exit stays
                                        // shut and se_ivt1 plays. Otherwise map_exit_door for
                                        // get_exit decides: 100 opens with no item, 0 to 98 needs
                                        // an entry in shozihin with that id, which is not used up.
                                        // Opening sets the door to 99, plays the sound chosen by
                                        // map_exit_se 1 to 3 and keeps that choice in
                                        // after_exit_se; item-opened exits also play se_exit.
                                        if (open_wait == true)
                                        {
                                            if ((tsukamareta == false))
                                            {
                                                if ((teki_total > 0) && (map_notesc == true))
                                                {

                                                    if (se_dame_play_time == 0f)
                                                    {
                                                        se_ivt1.Play(option_vol * 0.1f, 0, 0);
                                                    }
                                                    se_dame_play_time = 0.001f;

                                                    dame_msg_timer2 = 0.001f;
                                                }
                                                else
                                                {
                                                    if (map_exit_door[get_exit] == 100)
                                                    {
                                                        open_wait = false;
                                                        map_exit_door[get_exit] = 99;


                                                        if (map_exit_se[get_exit] == 1)
                                                        {
                                                            se_exit1.Play(option_vol * 0.1f, 0, 0);
                                                        }
                                                        else if (map_exit_se[get_exit] == 2)
                                                        {
                                                            se_exit2.Play(option_vol * 0.1f, 0, 0);
                                                        }
                                                        else if (map_exit_se[get_exit] == 3)
                                                        {
                                                            se_exit3.Play(option_vol * 0.1f, 0, 0);
                                                        }

                                                        after_exit_se = map_exit_se[get_exit];
                                                    }
                                                    else if ((map_exit_door[get_exit] >= 0) && (map_exit_door[get_exit] < 99))
                                                    {
                                                        int kagiari = 0;

                                                        // The story tests run on every pass of the loop, and
                                                        // the else-if belongs only to the stage 20 test, so
                                                        // on a pass where that test holds the id comparison
                                                        // is skipped. msg_usedkey records the first matching
                                                        // id found.
                                                        for (int i = 0; i < shozihin.Length; i++)
                                                        {
                                                            // Story cases that count as holding the key: stage
                                                            // 13 once ivtfg[50] > 0, exit 2 on stage 14 once
                                                            // puzzle B reads 1, 3, 2, and exit 1 on stage 20
                                                            // once ivtfg[55] > 1.
                                                            if ((stage == 13) && (ivtfg[50] > 0))//いかだはOKに
                                                            {
                                                                kagiari = 1;
                                                            }
                                                            if ((stage == 14) && (get_exit == 2) && (ivtfg[51] == 1) && (ivtfg[52] == 3) && (ivtfg[53] == 2))
                                                            {
                                                                kagiari = 1;
                                                            }
                                                            if ((stage == 20) && (get_exit == 1) && (ivtfg[55] > 1))//冥界あけれるように
                                                            {
                                                                kagiari = 1;
                                                            }
                                                            else if ((kagiari == 0) && (shozihin[i] == map_exit_door[get_exit]))
                                                            {
                                                                kagiari = 1;
                                                                msg_usedkey = shozihin[i];
                                                                msg_usedkey_timer = 0.01f;
                                                            }
                                                        }


                                                        if (kagiari == 1)
                                                        {
                                                            se_exit.Play(option_vol * 0.1f, 0, 0);
                                                            open_wait = false;
                                                            map_exit_door[get_exit] = 99;

                                                            if (map_exit_se[get_exit] == 1)
                                                            {
                                                                se_exit1.Play(option_vol * 0.1f, 0, 0);
                                                            }
                                                            else if (map_exit_se[get_exit] == 2)
                                                            {
                                                                se_exit2.Play(option_vol * 0.1f, 0, 0);
                                                            }
                                                            else if (map_exit_se[get_exit] == 3)
                                                            {
                                                                se_exit3.Play(option_vol * 0.1f, 0, 0);
                                                            }

                                                            after_exit_se = map_exit_se[get_exit];

                                                        }
                                                        else if (dame_msg_timer2 == 0f)
                                                        {
                                                            if (se_dame_play_time == 0f)
                                                            {
                                                                se_dame.Play(option_vol * 0.1f, 0, 0);
                                                            }
                                                            se_dame_play_time = 0.001f;

                                                            dame_msg_timer2 = 0.001f;
                                                        }

                                                    }
                                                }
                                            }


                                        }

                                        // Talking opens the shop front. The list is sorted so
                                        // empty entries gather at the end, and over_limit becomes
                                        // their count, measured from the first 99 to the end.
                                        // Example: 20 entries with the first 99 at index 12 give
                                        // 8.
                                        if (shonin_talkable == true)
                                        {
                                            shop_screen = 100;
                                            animationPlayer.StartClip(clip4);
                                            anim_ptn = 4;

                                            Array.Sort(shozihin, shozihin_soubi);


                                            se_x_change.Play(option_vol * 0.1f, 0, 0);

                                            waittime = 0.3f;
                                            yubi_y = 0;
                                            over_limit = 0;
                                            for (int i = 0; i < shozihin.Length; i++)
                                            {
                                                if (shozihin[i] == 99)
                                                {
                                                    over_limit = shozihin.Length - i;
                                                    break;
                                                }
                                            }




                                        }

                                        //宝箱を開ける
                                        if ((save_able == false) && (takara_openable != 99))
                                        {
                                            // Container at takara_openable, only where save_able
                                            // is off, and only while dame_msg_timer is 0 or past
                                            // 1000 so the full-list message is not restarted on
                                            // each press. Room is counted as for looting.
                                            // takara_para 1 opens at once; 100 to 199 needs an
                                            // entry whose id is the value minus 100, so 105 needs
                                            // id 5, which is not used up. Opening sets takara_para
                                            // to 2 and puts takara_item in the first free entry.
                                            if ((dame_msg_timer == 0) || (dame_msg_timer > 1000))
                                            {
                                                over_limit = 0;
                                                int imp = 0;
                                                dame_msg_timer = 0.001f;
                                                for (int i = 0; i < shozihin.Length; i++)
                                                {
                                                    if ((shozihin[i] == 99) && (imp == 0))
                                                    {
                                                        over_limit = shozihin.Length - i;
                                                        imp = 1;
                                                        dame_msg_timer = 0f;
                                                    }
                                                }

                                                if (over_limit > 0)
                                                {
                                                    if (takara_para[stage, takara_openable] == 1)//タダの宝箱はすぐに開けれる
                                                    {
                                                        takara_para[stage, takara_openable] = 2;
                                                        imp = 0;
                                                        for (int i = 0; i < shozihin.Length; i++)
                                                        {
                                                            if ((shozihin[i] == 99) && (imp == 0))
                                                            {
                                                                shozihin[i] = takara_item[stage, takara_openable];
                                                                shozihin_soubi[i] = 99;
                                                                get_item = takara_item[stage, takara_openable];
                                                                get_item_timer = 0.001f;
                                                                over_limit--;
                                                                imp = 1;

                                                                se_item_get.Play(option_vol * 0.1f, 0, 0);
                                                            }
                                                        }
                                                        // Story flags: the first id above 19 taken this way
                                                        // sets ivtfg[58] to 99, the state the message code
                                                        // above waits on before moving it to 100; id 22 sets
                                                        // ivtfg[55] to 1; id 15 on stage 15 also sets
                                                        // ivtfg[55], adds two teki at fixed positions
                                                        // through SetTekiPara, raises teki_total to match
                                                        // and sets noencount for the stage to 1999999.
                                                        if ((ivtfg[58] == 0) && (get_item > 19))
                                                        {
                                                            ivtfg[58] = 99;
                                                        }
                                                        if ((ivtfg[55] == 0) && (get_item == 22))
                                                        {
                                                            ivtfg[55] = 1;
                                                        }

                                                        if ((stage == 15) && (get_item == 15))
                                                        {
                                                            ivtfg[55] = 1;

                                                            SetTekiPara(1, new Vector3(-161, 238, -249));
                                                            SetTekiPara(1, new Vector3(223, 214, 213));
                                                            teki_total = teki_total + 2;
                                                            noencount[stage] = 1999999;
                                                        }
                                                    }


                                                    if ((takara_para[stage, takara_openable] >= 100) && (takara_para[stage, takara_openable] <= 199))//指定アイテムかけているかどうか
                                                    {
                                                        int kagiari = 0;
                                                        int keyget = takara_para[stage, takara_openable] - 100;

                                                        dame_msg_timer = 0.001f;
                                                        for (int i = 0; i < shozihin.Length; i++)
                                                        {
                                                            if ((kagiari == 0) && (shozihin[i] == keyget))
                                                            {
                                                                kagiari = 1;
                                                                dame_msg_timer = 0f;

                                                                msg_usedkey = shozihin[i];
                                                                msg_usedkey_timer = 0.01f;
                                                            }
                                                        }

                                                        if (kagiari == 1)
                                                        {
                                                            takara_para[stage, takara_openable] = 2;
                                                            imp = 0;
                                                            for (int i = 0; i < shozihin.Length; i++)
                                                            {
                                                                if ((shozihin[i] == 99) && (imp == 0))
                                                                {
                                                                    shozihin[i] = takara_item[stage, takara_openable];
                                                                    shozihin_soubi[i] = 99;
                                                                    get_item = takara_item[stage, takara_openable];
                                                                    get_item_timer = 0.001f;
                                                                    over_limit--;
                                                                    imp = 1;

                                                                    se_item_get.Play(option_vol * 0.1f, 0, 0);

                                                                    if ((ivtfg[58] == 0) && (get_item > 19))
                                                                    {
                                                                        ivtfg[58] = 99;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            if (se_dame_play_time == 0f)
                                                            {
                                                                se_dame.Play(option_vol * 0.1f, 0, 0);
                                                            }
                                                            se_dame_play_time = 0.001f;
                                                        }

                                                    }

                                                    // Any attempt made with room, opened or refused,
                                                    // clears takara_openable and reloads the cooldown; a
                                                    // full list keeps takara_openable set, so the
                                                    // container can be tried again after an entry is
                                                    // freed.
                                                    takara_openable = 99;
                                                    waittime = 0.3f;
                                                }
                                                else if (over_limit == 0)
                                                {
                                                    if (se_dame_play_time == 0f)
                                                    {
                                                        se_dame.Play(option_vol * 0.1f, 0, 0);
                                                    }
                                                    se_dame_play_time = 0.001f;
                                                }

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                }

            }



            if ((maker_logo_life == 0) && (title_screen == 1) && (keyconfig == false))
            {
                // Back on any pad or the keyBack binding quits at once through Exit, with no
                // cooldown test.
                if ((capgpState1.Buttons.Back == ButtonState.Pressed) || (capgpState2.Buttons.Back == ButtonState.Pressed) || (capgpState3.Buttons.Back == ButtonState.Pressed) || (capgpState4.Buttons.Back == ButtonState.Pressed) || (keyState.IsKeyDown(keyBack) == true))
                {
                    se_cansel.Play(option_vol * 0.1f, 0, 0);
                    Exit();
                }
                if ((capgpState1.Buttons.B == ButtonState.Pressed) || (capgpState2.Buttons.B == ButtonState.Pressed) || (capgpState3.Buttons.B == ButtonState.Pressed) || (capgpState4.Buttons.B == ButtonState.Pressed) || (keyState.IsKeyDown(keyCancel) == true))
                {

                    // B on any pad or keyCancel starts an external process through Process.Start
                    // with a fixed address. The 0.3 cooldown set by the title menu's B, which
                    // returns to this screen, keeps that same press from reaching this branch, and
                    // the 1.5 cooldown here stops a held B from starting the process again on
                    // following frames.
                    if (waittime <= 0)
                    {
                        se_ok.Play(option_vol * 0.1f, 0, 0);
                        waittime = 1.5f;

                        System.Diagnostics.Process.Start("IExplore.exe", "http://manual.example/pc/us/us_ep2/manual_en.htm");
                    }
                }


            }

        }
    }
}
