/*
 * Runs on each call while not paused and places SetTekiPara calls for the current stage in two
 * phases. While encount_count is zero, teki_total is cleared. If noencount[stage] is also zero, an
 * opening layout is placed, chosen by stage, before_stage, ivtfg entries and sometimes a random
 * roll; encount_count then becomes 1 and the method returns. On later calls encount_count acts as
 * a step number: follow-up waves fire when model_pos crosses a threshold at the expected step,
 * then advance the step and set encount_timer to 1000. stage, before_stage, model_pos and lv are
 * only read here, while teki_total, noencount, map_notesc, boss_life and some ivtfg entries are
 * written.
 */
using System.Media;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace ShadowMapping
{
	public partial class ShadowMappingGame : Game
	{
		/// <summary>
		/// gameTime is not read. Every decision comes from fields, so the position-based waves are
		/// checked only as often as the caller invokes this method.
		/// </summary>
		private void UpdateTekiEncount(GameTime gameTime)
		{
			// While paused nothing changes, not even the teki_total reset, so the encounter step
			// stays where it was.
			if (!paused)
			{
				// This clearing runs on every call while encount_count is zero, even when
				// noencount[stage] blocks the layout below. encount_count is only advanced inside
				// that layout block, so a stage whose noencount entry is nonzero keeps teki_total
				// at 0 and never reaches the follow-up phase.
				if (encount_count == 0)
                {
                    teki_total = 0;
                }
				// noencount[stage] is compared with exactly 0f. Most layouts write 1999999f there,
				// so while that value stays nonzero, a later entry to the same stage with
				// encount_count back at zero skips the whole opening block.
				if (encount_count == 0 & noencount[stage] == 0f)
				{
					// Stages 1 to 4, 9, 13, 16, 22, 23 and 28 only reassign teki_total to 0, which
					// the reset above already did. They place nothing, but they still fall through
					// to set encount_count to 1.
					if (stage == 1)
					{
                        teki_total = 0;
					}
					if (stage == 2)
					{
                        teki_total = 0;
					}
					if (stage == 3)
					{
                        teki_total = 0;
					}
					if (stage == 4)
					{
                        teki_total = 0;
					}
					if (stage == 5)
					{
						// Every condition inside a stage is a separate if rather than an else-if,
						// and & on bools evaluates both operands. When two conditions hold, both
						// sets of SetTekiPara calls run and the later teki_total assignment is the
						// one kept.
						if (before_stage == 7 & ivtfg[54] < 2)
						{
							// random.Next(5) yields 0 to 4, but only 0 and 1 place anything. Rolls
							// 2, 3 and 4 leave teki_total at 0 and noencount[stage] at zero, so
							// nothing blocks a fresh roll the next time encount_count is zero on
							// this stage.
							int pattern = random.Next(5);
							if (pattern == 0)
							{
								teki_total = 1;
								SetTekiPara(1, new Vector3(48f, 9f, -253f));
								noencount[stage] = 1999999f;
							}
							if (pattern == 1)
							{
								teki_total = 2;
								SetTekiPara(1, new Vector3(-145f, 0f, -242f));
								SetTekiPara(1, new Vector3(104f, 0f, -8f));
								noencount[stage] = 1999999f;
							}
						}
						if (before_stage == 7 & ivtfg[54] == 2)
						{
							// As above, only rolls 0 and 1 place a layout and write noencount; the
							// other three values leave this stage unblocked.
							int latePattern = random.Next(5);
							if (latePattern == 0)
							{
								teki_total = 3;
								SetTekiPara(9, new Vector3(48f, 9f, -253f));
								SetTekiPara(8, new Vector3(64f, 0f, -145f));
								SetTekiPara(9, new Vector3(62f, 0f, 25f));
								noencount[stage] = 1999999f;
							}
							if (latePattern == 1)
							{
								teki_total = 4;
								SetTekiPara(8, new Vector3(-145f, 0f, -242f));
								SetTekiPara(9, new Vector3(104f, 0f, -8f));
								SetTekiPara(11, new Vector3(64f, 0f, -145f));
								SetTekiPara(11, new Vector3(62f, 0f, 25f));
								noencount[stage] = 1999999f;
							}
						}
						// This is the one stage 5 layout that leaves noencount[stage] at zero, so
						// it is not blocked on a later entry. The first eight calls share one
						// Vector3, and the last two share the same X and Z raised to Y 92.
						if (before_stage == 7 & ivtfg[54] == 3)
						{
							teki_total = 10;
							SetTekiPara(3, new Vector3(187f, 0f, -50f));
							SetTekiPara(3, new Vector3(187f, 0f, -50f));
							SetTekiPara(3, new Vector3(187f, 0f, -50f));
							SetTekiPara(3, new Vector3(187f, 0f, -50f));
							SetTekiPara(3, new Vector3(187f, 0f, -50f));
							SetTekiPara(3, new Vector3(187f, 0f, -50f));
							SetTekiPara(3, new Vector3(187f, 0f, -50f));
							SetTekiPara(3, new Vector3(187f, 0f, -50f));
							SetTekiPara(6, new Vector3(187f, 92f, -50f));
							SetTekiPara(6, new Vector3(187f, 92f, -50f));
						}
						// This case and the ivtfg[54] == 1 case below can both hold for
						// before_stage 13. Then six calls run (two here, four there) and
						// teki_total ends at 4.
						if (before_stage == 13 & lv < 3 & ivtfg[50] == 0)
						{
							teki_total = 2;
							SetTekiPara(1, new Vector3(63f, 0f, 47f));
							SetTekiPara(1, new Vector3(325f, 0f, 26f));
							noencount[stage] = 1999999f;
						}
						if (ivtfg[54] == 1 & before_stage == 13)
						{
							teki_total = 4;
							SetTekiPara(1, new Vector3(63f, 0f, 47f));
							SetTekiPara(1, new Vector3(325f, 0f, 26f));
							SetTekiPara(1, new Vector3(-78f, 0f, -108f));
							SetTekiPara(1, new Vector3(-75f, 0f, -0f));
							noencount[stage] = 1999999f;
						}
						// With before_stage 13 and ivtfg[54] at 2 or 3, the follow-up phase adds
						// further waves as model_pos moves. At 2 only this single opening call is
						// placed. At 3 no opening layout here matches unless the lv and ivtfg[50]
						// case above does.
						if (ivtfg[54] == 2 & before_stage == 13)
						{
							teki_total = 1;
							SetTekiPara(9, new Vector3(64f, 0f, 71f));
							noencount[stage] = 1999999f;
						}
						// The before_stage 4 layouts split on ivtfg[54] values 1, 2 and 3, so a
						// value of 0 places nothing for that entry. At 3 the follow-up phase also
						// adds two X-triggered waves.
						if (ivtfg[54] == 1 & before_stage == 4)
						{
							teki_total = 5;
							SetTekiPara(1, new Vector3(48f, 9f, -253f));
							SetTekiPara(1, new Vector3(-75f, 0f, 43f));
							SetTekiPara(1, new Vector3(-75f, 0f, -49f));
							SetTekiPara(8, new Vector3(51f, 0f, -160f));
							SetTekiPara(8, new Vector3(62f, 0f, 126f));
							noencount[stage] = 1999999f;
						}
						if (ivtfg[54] == 2 & before_stage == 4)
						{
							teki_total = 6;
							SetTekiPara(8, new Vector3(64f, 0f, -145f));
							SetTekiPara(9, new Vector3(62f, 0f, 25f));
							SetTekiPara(9, new Vector3(-45f, 0f, 141f));
							SetTekiPara(9, new Vector3(67f, 11f, -244f));
							SetTekiPara(11, new Vector3(-11f, 0f, -41f));
							SetTekiPara(11, new Vector3(-94f, 0f, -101f));
							noencount[stage] = 1999999f;
						}
						if (ivtfg[54] == 3 & before_stage == 4)
						{
							teki_total = 2;
							SetTekiPara(6, new Vector3(104f, 93f, 25f));
							SetTekiPara(6, new Vector3(104f, 93f, -56f));
							noencount[stage] = 1999999f;
						}
					}
					if (stage == 6)
					{
						// Needs ivtfg[54] at 1 or 2 together with before_stage 4 and ivtfg[25] at
						// 0. With ivtfg[25] above 0 and ivtfg[54] at 2, no opening layout is
						// placed from 4, and the three-step follow-up chain below supplies the
						// waves.
						if (ivtfg[54] == 1 | ivtfg[54] == 2)
						{
							if (before_stage == 4 & ivtfg[25] == 0)
							{
								teki_total = 6;
								SetTekiPara(1, new Vector3(-226f, 0f, -296f));
								SetTekiPara(1, new Vector3(-225f, 0f, -452f));
								SetTekiPara(8, new Vector3(-449f, 0f, -298f));
								SetTekiPara(8, new Vector3(-510f, 0f, -447f));
								SetTekiPara(1, new Vector3(-486f, 0f, 254f));
								SetTekiPara(2, new Vector3(-283f, 92f, 252f));
								noencount[stage] = 1999999f;
							}
						}
						if (before_stage == 11 & ivtfg[26] == 1)
						{
							teki_total = 5;
							SetTekiPara(13, new Vector3(-507f, 0f, -472f));
							SetTekiPara(10, new Vector3(-260f, 0f, -472f));
							SetTekiPara(13, new Vector3(-219f, 0f, -361f));
							SetTekiPara(13, new Vector3(-219f, 0f, -108f));
							SetTekiPara(10, new Vector3(-219f, 0f, -190f));
							noencount[stage] = 1999999f;
						}
						// map_notesc is raised by several layouts. The stage 7 random layout is
						// the only place in this method that lowers it, so everywhere else it
						// keeps whatever value it already had.
						if (ivtfg[54] < 3 & before_stage == 12 & ivtfg[25] == 0)
						{
							teki_total = 5;
                            SetTekiPara(8, new Vector3(-226f, 0f, -296f));
                            SetTekiPara(1, new Vector3(-239f, 0f, 198f));
                            SetTekiPara(8, new Vector3(-285f, 0f, 293f));
                            SetTekiPara(2, new Vector3(-83f, 92f, 98f));
                            SetTekiPara(2, new Vector3(-309f, 92f, 7f));
							noencount[stage] = 1999999f;
							map_notesc = true;
						}
					}
					if (stage == 7)
					{
						if (before_stage == 5 & ivtfg[54] < 3)
						{
							// random.Next(4) gives 0 to 3, and every value has a layout, so unlike
							// stage 5 this branch always writes noencount[stage]. mainType and
							// subType default to 1. With ivtfg[54] at 2 they become 9 and 11, so
							// layout 1 then places 9, 9 and 11.
							int layout = random.Next(4);
							int mainType = 1;
							int subType = 1;
							if (ivtfg[54] == 2)
							{
								mainType = 9;
								subType = 11;
							}
							if (layout == 0)
							{
								teki_total = 2;
								SetTekiPara(mainType, new Vector3(-101f, 0f, -170f));
								SetTekiPara(subType, new Vector3(85f, 0f, 226f));
							}
							if (layout == 1)
							{
								teki_total = 3;
								SetTekiPara(mainType, new Vector3(-42f, 0f, 90f));
								SetTekiPara(mainType, new Vector3(-41f, 0f, -34f));
								SetTekiPara(subType, new Vector3(-174f, 0f, -93f));
							}
							if (layout == 2)
							{
								teki_total = 2;
								SetTekiPara(subType, new Vector3(166f, 0f, 49f));
								SetTekiPara(subType, new Vector3(97f, 0f, 195f));
							}
							if (layout == 3)
							{
								teki_total = 2;
								SetTekiPara(mainType, new Vector3(-160f, 0f, 134f));
								SetTekiPara(subType, new Vector3(-52f, 0f, -167f));
							}
							noencount[stage] = 1999999f;
							map_notesc = false;
						}
						// Entered from 5 or 8 with ivtfg[54] at 3 and ivtfg[26] at 0, the shared
						// calls are interleaved with calls guarded by before_stage 5. From 5 all
						// nine calls run and teki_total is 9; from 8 only the four unguarded ones
						// run and teki_total is 4. This block cannot combine with the random one
						// above, which needs ivtfg[54] below 3.
						if (before_stage == 5 | before_stage == 8)
						{
							if (ivtfg[54] == 3 & ivtfg[26] == 0)
							{
								if (before_stage == 5)
								{
									teki_total = 9;
								}
								if (before_stage == 8)
								{
									teki_total = 4;
								}
								SetTekiPara(3, new Vector3(-173f, 0f, -103f));
								if (before_stage == 5)
								{
									SetTekiPara(3, new Vector3(142f, 0f, 163f));
								}
								SetTekiPara(9, new Vector3(-42f, 0f, -35f));
								if (before_stage == 5)
								{
									SetTekiPara(9, new Vector3(162f, 92f, 241f));
								}
								if (before_stage == 5)
								{
									SetTekiPara(11, new Vector3(65f, 0f, 152f));
								}
								SetTekiPara(11, new Vector3(-154f, 0f, 152f));
								if (before_stage == 5)
								{
									SetTekiPara(11, new Vector3(-109f, 0f, 173f));
								}
								SetTekiPara(6, new Vector3(162f, 92f, 241f));
								if (before_stage == 5)
								{
									SetTekiPara(6, new Vector3(-99f, 92f, 93f));
								}
								noencount[stage] = 1999999f;
								map_notesc = true;
							}
						}
						// This block differs from the one above only in needing ivtfg[26] above 0,
						// so the two never both run in one call.
						if (before_stage == 5 | before_stage == 8)
						{
							if (ivtfg[54] == 3 & ivtfg[26] > 0)
							{
								teki_total = 4;
								SetTekiPara(11, new Vector3(-35f, 0f, -105f));
								SetTekiPara(10, new Vector3(107f, 0f, 147f));
								SetTekiPara(11, new Vector3(23f, 0f, 161f));
								SetTekiPara(10, new Vector3(-167f, 0f, -32f));
								noencount[stage] = 1999999f;
								map_notesc = true;
							}
						}
					}
					if (stage == 8)
					{
						// The two branches test before_stage against 11 in complementary ways, so
						// whenever noencount[8] is zero, stage 8 always gets exactly one of them.
						if (before_stage != 11)
						{
							teki_total = 8;
							SetTekiPara(6, new Vector3(78f, 93f, -367f));
							SetTekiPara(6, new Vector3(-275f, 93f, -46f));
							SetTekiPara(11, new Vector3(-225f, -128f, 58f));
							SetTekiPara(11, new Vector3(-214f, -138f, -105f));
							SetTekiPara(11, new Vector3(47f, -138f, -104f));
							SetTekiPara(6, new Vector3(-292f, 93f, 420f));
							SetTekiPara(2, new Vector3(-265f, 93f, 239f));
							SetTekiPara(11, new Vector3(-225f, -128f, 58f));
							noencount[stage] = 1999999f;
						}
						if (before_stage == 11)
						{
							teki_total = 9;
							SetTekiPara(6, new Vector3(-257f, 72f, 45f));
							SetTekiPara(6, new Vector3(-204f, 72f, -46f));
							SetTekiPara(6, new Vector3(37f, 88f, -519f));
							SetTekiPara(6, new Vector3(268f, 85f, 277f));
							SetTekiPara(6, new Vector3(-55f, 74f, 419f));
							SetTekiPara(11, new Vector3(-225f, -128f, 58f));
							SetTekiPara(11, new Vector3(-214f, -138f, -155f));
							SetTekiPara(11, new Vector3(47f, -138f, -104f));
							SetTekiPara(11, new Vector3(-225f, -128f, 58f));
							noencount[stage] = 1999999f;
						}
					}
					if (stage == 9)
					{
                        teki_total = 0;
					}
					if (stage == 10)
					{
						if (before_stage == 9)
						{
							// Stage 10 has an opening layout only from before_stage 9 with
							// ivtfg[26] at 0. The four-step follow-up chain below needs the same
							// two conditions.
							if (ivtfg[26] == 0)
							{
								teki_total = 5;
								SetTekiPara(10, new Vector3(-57f, -48f, -423f));
								SetTekiPara(10, new Vector3(325f, 47f, -437f));
								SetTekiPara(10, new Vector3(506f, -143f, 125f));
								SetTekiPara(10, new Vector3(101f, 237f, -140f));
								SetTekiPara(10, new Vector3(101f, 237f, -140f));
								noencount[stage] = 1999999f;
								map_notesc = true;
							}
						}
					}
					if (stage == 11)
					{
						// Both stage 11 layouts need ivtfg[26] above 0 and set teki_total to 6.
						// This matters below, where the stage 11 follow-ups use teki_total 0 or 1
						// as their step instead of encount_count.
						if (before_stage == 6 | before_stage == 8)
						{
							if (ivtfg[26] > 0)
							{
								teki_total = 6;
								SetTekiPara(13, new Vector3(-122f, 0f, 43f));
								SetTekiPara(13, new Vector3(-146f, 0f, -252f));
								SetTekiPara(10, new Vector3(-47f, 0f, 51f));
								SetTekiPara(10, new Vector3(-17f, 0f, -252f));
								SetTekiPara(6, new Vector3(-35f, 86f, -619f));
								SetTekiPara(10, new Vector3(-251f, 0f, -495f));
								noencount[stage] = 1999999f;
							}
						}
						if (before_stage == 17)
						{
							if (ivtfg[26] > 0)
							{
								teki_total = 6;
								SetTekiPara(13, new Vector3(-122f, 0f, 43f));
								SetTekiPara(10, new Vector3(-47f, 0f, 51f));
								SetTekiPara(10, new Vector3(-17f, 0f, -252f));
								SetTekiPara(10, new Vector3(-251f, 0f, -495f));
								SetTekiPara(13, new Vector3(-134f, 0f, 158f));
								SetTekiPara(6, new Vector3(-134f, 86f, 158f));
								noencount[stage] = 1999999f;
							}
						}
					}
					if (stage == 12)
					{
						if (before_stage == 6 | before_stage == 14)
						{
							if (ivtfg[25] == 0)
							{
								teki_total = 6;
								// extraPattern is drawn from 0 to 2, and each value adds exactly
								// two calls to the four fixed ones, matching the teki_total of 6
								// set above.
								int extraPattern = random.Next(3);
								SetTekiPara(8, new Vector3(-231f, 0f, 545f));
								SetTekiPara(8, new Vector3(-303f, 0f, 431f));
								SetTekiPara(8, new Vector3(-58f, 0f, 532f));
								SetTekiPara(2, new Vector3(-472f, 92f, 381f));
								if (extraPattern == 0)
								{
									SetTekiPara(8, new Vector3(167f, 0f, 358f));
									SetTekiPara(8, new Vector3(42f, 0f, 393f));
								}
								if (extraPattern == 1)
								{
									SetTekiPara(2, new Vector3(209f, 92f, 502f));
									SetTekiPara(2, new Vector3(-9f, 92f, 518f));
								}
								if (extraPattern == 2)
								{
									SetTekiPara(2, new Vector3(209f, 92f, 502f));
									SetTekiPara(8, new Vector3(167f, 0f, 358f));
								}
								noencount[stage] = 1999999f;
							}
						}
						// These two blocks need ivtfg[25] above 0, while the block above needs it
						// at 0, so they never overlap. The ivtfg[54] == 3 block further down can
						// still run together with the ivtfg[25] == 0 block; teki_total then ends
						// at 10.
						if (before_stage == 14 & ivtfg[25] > 0 & ivtfg[54] < 3)
						{
							teki_total = 3;
							SetTekiPara(9, new Vector3(-43f, 0f, 500f));
							SetTekiPara(2, new Vector3(168f, 85f, 352f));
							SetTekiPara(2, new Vector3(247f, 85f, 280f));
							noencount[stage] = 1999999f;
						}
						if (before_stage == 6 & ivtfg[25] > 0 & ivtfg[54] < 3)
						{
							teki_total = 7;
							SetTekiPara(11, new Vector3(0f, 57f, 219f));
							SetTekiPara(11, new Vector3(116f, 0f, 155f));
							SetTekiPara(2, new Vector3(205f, 92f, 360f));
							SetTekiPara(2, new Vector3(205f, 92f, 454f));
							SetTekiPara(9, new Vector3(-291f, 0f, 153f));
							SetTekiPara(2, new Vector3(-291f, 92f, 219f));
							SetTekiPara(9, new Vector3(48f, 0f, 408f));
							noencount[stage] = 1999999f;
						}
						if (before_stage == 6 | before_stage == 14)
						{
							if (ivtfg[54] == 3)
							{
								teki_total = 10;
								SetTekiPara(3, new Vector3(-131f, 0f, 171f));
								SetTekiPara(6, new Vector3(-298f, 92f, 171f));
								SetTekiPara(2, new Vector3(-298f, 92f, 236f));
								SetTekiPara(3, new Vector3(73f, 0f, 147f));
								SetTekiPara(2, new Vector3(164f, 92f, 302f));
								SetTekiPara(6, new Vector3(229f, 92f, 411f));
								SetTekiPara(11, new Vector3(166f, 0f, 489f));
								SetTekiPara(6, new Vector3(2f, 92f, 552f));
								SetTekiPara(3, new Vector3(28f, 0f, 459f));
								SetTekiPara(11, new Vector3(62f, 0f, 362f));
								noencount[stage] = 1999999f;
							}
						}
					}
					if (stage == 13)
					{
                        teki_total = 0;
					}
					if (stage == 14)
					{
						if (before_stage == 13 | before_stage == 15)
						{
							// ivtfg[54] < 2 and ivtfg[54] > 1 together cover every integer, so
							// from 13 or 15 exactly one of the two layouts runs.
							if (ivtfg[54] < 2)
							{
								teki_total = 3;
								SetTekiPara(1, new Vector3(221f, 0f, -101f));
								SetTekiPara(1, new Vector3(343f, 0f, 52f));
								SetTekiPara(1, new Vector3(334f, 0f, 243f));
								noencount[stage] = 1999999f;
							}
							if (ivtfg[54] > 1)
							{
								teki_total = 7;
								SetTekiPara(11, new Vector3(215f, 0f, 139f));
								SetTekiPara(11, new Vector3(212f, 0f, -84f));
								SetTekiPara(11, new Vector3(212f, 0f, -84f));
								SetTekiPara(2, new Vector3(295f, 86f, -127f));
								SetTekiPara(2, new Vector3(134f, 96f, 115f));
								SetTekiPara(9, new Vector3(105f, 0f, 67f));
								SetTekiPara(9, new Vector3(331f, 0f, -114f));
								noencount[stage] = 1999999f;
								map_notesc = true;
							}
						}
						if (before_stage == 12)
						{
							teki_total = 6;
							SetTekiPara(8, new Vector3(105f, 0f, 67f));
							SetTekiPara(9, new Vector3(226f, 0f, 316f));
							SetTekiPara(9, new Vector3(209f, 0f, -158f));
							SetTekiPara(8, new Vector3(327f, 0f, 256f));
							SetTekiPara(2, new Vector3(344f, 96f, -213f));
							SetTekiPara(2, new Vector3(347f, 90f, 248f));
							noencount[stage] = 1999999f;
							map_notesc = true;
						}
					}
					if (stage == 15)
					{
						// Both stage 15 layouts set teki_total to 7. The single follow-up wave
						// below needs teki_total under 7, so it does not fire while the count
						// still holds the value set here.
						if (before_stage == 14 & ivtfg[54] > 1)
						{
							teki_total = 7;
							SetTekiPara(2, new Vector3(-36f, 295f, 77f));
							SetTekiPara(2, new Vector3(-36f, 295f, -232f));
							SetTekiPara(9, new Vector3(-160f, 239f, -244f));
							SetTekiPara(9, new Vector3(-158f, 345f, 207f));
							SetTekiPara(9, new Vector3(0f, 477f, 202f));
							SetTekiPara(2, new Vector3(-75f, 97f, -129f));
							SetTekiPara(9, new Vector3(35f, 0f, -140f));
							noencount[stage] = 1999999f;
							map_notesc = true;
						}
						if (before_stage == 16 & ivtfg[54] > 1)
						{
							teki_total = 7;
							SetTekiPara(2, new Vector3(-36f, 295f, 77f));
							SetTekiPara(2, new Vector3(-36f, 295f, -232f));
							SetTekiPara(11, new Vector3(-101f, 389f, 205f));
							SetTekiPara(11, new Vector3(-161f, 239f, 44f));
							SetTekiPara(2, new Vector3(-75f, 97f, -129f));
							SetTekiPara(11, new Vector3(129f, 109f, -245f));
							SetTekiPara(11, new Vector3(-18f, 0f, -24f));
							noencount[stage] = 1999999f;
							map_notesc = true;
						}
					}
					if (stage == 16)
					{
                        teki_total = 0;
					}
					if (stage == 17)
					{
						if (before_stage == 11)
						{
							teki_total = 3;
							SetTekiPara(6, new Vector3(18f, 209f, -617f));
							SetTekiPara(13, new Vector3(0f, 127f, -365f));
							SetTekiPara(10, new Vector3(145f, 127f, -378f));
							noencount[stage] = 1999999f;
						}
						if (before_stage == 18)
						{
							teki_total = 6;
							SetTekiPara(6, new Vector3(-105f, 209f, -1132f));
							SetTekiPara(13, new Vector3(16f, 127f, -1132f));
							SetTekiPara(10, new Vector3(-169f, 127f, -985f));
							SetTekiPara(10, new Vector3(-125f, 127f, -610f));
							SetTekiPara(6, new Vector3(-248f, 209f, -464f));
							SetTekiPara(13, new Vector3(-248f, 127f, -464f));
							noencount[stage] = 1999999f;
						}
					}
					if (stage == 19)
					{
						// Stages 19 and 21 place their layout with no before_stage or ivtfg
						// condition, whenever noencount[stage] is zero.
						teki_total = 5;
						SetTekiPara(14, new Vector3(-40f, -48f, -445f));
						SetTekiPara(6, new Vector3(-42f, 70f, -427f));
						SetTekiPara(14, new Vector3(298f, 47f, -362f));
						SetTekiPara(6, new Vector3(-26f, 239f, -824f));
						SetTekiPara(6, new Vector3(-151f, 410f, 197f));
						SetTekiPara(6, new Vector3(252f, 304f, 290f));
						SetTekiPara(14, new Vector3(327f, -48f, 139f));
						SetTekiPara(6, new Vector3(-437f, 308f, -427f));
						noencount[stage] = 1999999f;
					}
					if (stage == 20)
					{
						// Both before_stage 18 conditions can hold at once (ivtfg[55] below 2 and
						// ivtfg[27] above 0). The second block then runs after the first, and
						// teki_total ends at 2. The stage 20 follow-up wave needs ivtfg[55] above
						// 1, the complement of the first test.
						if (before_stage == 18 & ivtfg[55] < 2)
						{
							teki_total = 0;
							SetTekiPara(14, new Vector3(-259f, 127f, 369f));
							noencount[stage] = 1999999f;
						}
						if (before_stage == 18 & ivtfg[27] > 0)
						{
							teki_total = 2;
							SetTekiPara(14, new Vector3(-259f, 127f, 369f));
							SetTekiPara(14, new Vector3(-248f, 127f, 245f));
							SetTekiPara(14, new Vector3(-248f, 127f, 199f));
							SetTekiPara(6, new Vector3(-202f, 216f, 444f));
							SetTekiPara(6, new Vector3(-202f, 216f, 444f));
							noencount[stage] = 1999999f;
						}
						if (before_stage == 21)
						{
							teki_total = 6;
							SetTekiPara(10, new Vector3(-289f, 266f, 738f));
							SetTekiPara(14, new Vector3(40f, 266f, 925f));
							SetTekiPara(13, new Vector3(-114f, 266f, 925f));
							SetTekiPara(6, new Vector3(49f, 350f, 660f));
							SetTekiPara(10, new Vector3(-43f, 266f, 925f));
							SetTekiPara(14, new Vector3(23f, 127f, 245f));
							SetTekiPara(10, new Vector3(-96f, 127f, 245f));
							SetTekiPara(10, new Vector3(-96f, 127f, 245f));
							noencount[stage] = 1999999f;
						}
					}
					if (stage == 21)
					{
						teki_total = 4;
						SetTekiPara(14, new Vector3(-190f, 127f, 802f));
						SetTekiPara(14, new Vector3(-112f, 127f, 609f));
						SetTekiPara(14, new Vector3(-124f, 266f, 425f));
						SetTekiPara(14, new Vector3(-295f, 266f, 840f));
						SetTekiPara(13, new Vector3(-169f, 127f, 1003f));
						SetTekiPara(6, new Vector3(-125f, 344f, 424f));
						SetTekiPara(6, new Vector3(28f, 344f, 424f));
						SetTekiPara(6, new Vector3(-291f, 344f, 699f));
						noencount[stage] = 1999999f;
					}
					if (stage == 22)
					{
                        teki_total = 0;
					}
					if (stage == 23)
                    {
                        teki_total = 0;
                    }
					if (stage == 24)
					{
						if (before_stage == 16)
						{
							// ivtfg[24] at 0 gates both this layout and the stage 24 follow-up.
							// That follow-up sets ivtfg[24] to 1, after which this layout no
							// longer matches on a later entry.
							if (ivtfg[24] == 0)
							{
								teki_total = 10;
								SetTekiPara(3, new Vector3(516f, -48f, -332f));
								SetTekiPara(3, new Vector3(129f, -48f, -332f));
								SetTekiPara(3, new Vector3(419f, -48f, -431f));
								SetTekiPara(3, new Vector3(516f, -143f, 48f));
								SetTekiPara(3, new Vector3(129f, -143f, 48f));
								SetTekiPara(3, new Vector3(320f, -143f, -112f));
								SetTekiPara(3, new Vector3(-62f, -143f, -330f));
								SetTekiPara(3, new Vector3(691f, -143f, 49f));
								SetTekiPara(11, new Vector3(709f, -143f, 230f));
								SetTekiPara(11, new Vector3(38f, -143f, 230f));
								noencount[stage] = 1999999f;
								map_notesc = true;
							}
						}
					}
					if (stage == 25)
					{
						// Stages 25 to 27 each test their own ivtfg entry and make one
						// SetTekiPara(12, ...) call at the same Vector3. They fill boss_life
						// indices 0 to 2 and clear the three countershot fields. Stage 25 uses 4,
						// 4, 10 and the other two use 7, 7, 10. None of them writes noencount, so
						// only the ivtfg entry blocks a repeat.
						if (ivtfg[25] == 0)
						{
							teki_total = 1;
							SetTekiPara(12, new Vector3(520f, -143f, -143f));
							boss_life[0] = 4;
							boss_life[1] = 4;
							boss_life[2] = 10;
							countershot_weakness = 0;
							countershot_count = 0;
							countershot_time = 0f;
						}
					}
					if (stage == 26)
					{
						if (ivtfg[26] == 0)
						{
							teki_total = 1;
							SetTekiPara(12, new Vector3(520f, -143f, -143f));
							boss_life[0] = 7;
							boss_life[1] = 7;
							boss_life[2] = 10;
							countershot_weakness = 0;
							countershot_count = 0;
							countershot_time = 0f;
						}
					}
					if (stage == 27)
					{
						if (ivtfg[27] == 0)
						{
							teki_total = 1;
							SetTekiPara(12, new Vector3(520f, -143f, -143f));
							boss_life[0] = 7;
							boss_life[1] = 7;
							boss_life[2] = 10;
							countershot_weakness = 0;
							countershot_count = 0;
							countershot_time = 0f;
						}
					}
					if (stage == 28)
					{
                        teki_total = 0;
					}
					// This is reached for every stage, including stages with no matching layout or
					// stage numbers not listed, so the opening phase runs once per zero
					// encount_count. Returning here delays all follow-up checks to the next call.
					encount_count = 1;
					return;
				}
				// Each follow-up block tests the current step plus a model_pos threshold, then
				// adds to teki_total, moves encount_count on and sets encount_timer to 1000.
				// Because the blocks are plain ifs in order, one call can fire several steps. For
				// example, in stage 5 from 13 with ivtfg[54] at 2, a model_pos with Z below 80 and
				// X below 132 fires step 1 and then step 2 in the same call.
				if (encount_count > 0)
				{
					int roll = random.Next(4);
					if (stage == 5)
					{
						if (before_stage == 13 & ivtfg[54] == 2)
						{
							if (encount_count == 1 & model_pos.Z < 80f)
							{
								SetTekiPara(11, new Vector3(-22f, 0f, 122f));
								SetTekiPara(11, new Vector3(-6f, 0f, -176f));
								SetTekiPara(11, new Vector3(338f, 0f, -66f));
								SetTekiPara(9, new Vector3(166f, 0f, 28f));
								teki_total += 4;
								encount_count = 2;
								encount_timer = 1000f;
							}
							if (encount_count == 2 & model_pos.X < 132f)
							{
								SetTekiPara(11, new Vector3(298f, 0f, 31f));
								SetTekiPara(11, new Vector3(-17f, 0f, -185f));
								teki_total += 2;
								encount_count = 3;
								encount_timer = 1000f;
							}
						}
						// With ivtfg[54] at 3 the thresholds are both on Z, 97 and then -77.
						// Moving toward lower Z triggers them in order, and a jump straight below
						// -77 fires both at once.
						if (before_stage == 13 & ivtfg[54] == 3)
						{
							if (encount_count == 1 & model_pos.Z < 97f)
							{
								SetTekiPara(3, new Vector3(170f, 0f, 30f));
								SetTekiPara(9, new Vector3(140f, 0f, 30f));
								SetTekiPara(6, new Vector3(4f, 92f, -179f));
								teki_total += 3;
								encount_count = 2;
								encount_timer = 1000f;
							}
							if (encount_count == 2 & model_pos.Z < -77f)
							{
								SetTekiPara(6, new Vector3(4f, 92f, -122f));
								SetTekiPara(3, new Vector3(4f, 0f, -69f));
								SetTekiPara(6, new Vector3(-99f, 92f, 44f));
								SetTekiPara(3, new Vector3(-37f, 0f, -98f));
								SetTekiPara(9, new Vector3(-68f, 0f, -132f));
								teki_total += 5;
								encount_count = 3;
								encount_timer = 1000f;
							}
						}
						// From before_stage 4 with ivtfg[54] at 3 the thresholds run on X: below
						// 296 first, then below 131.
						if (before_stage == 4 & ivtfg[54] == 3)
						{
							if (encount_count == 1 & model_pos.X < 296f)
							{
								SetTekiPara(3, new Vector3(162f, 0f, 28f));
								SetTekiPara(3, new Vector3(77f, 0f, -160f));
								SetTekiPara(11, new Vector3(71f, 0f, 153f));
								teki_total += 3;
								encount_count = 2;
								encount_timer = 1000f;
							}
							if (encount_count == 2 & model_pos.X < 131f)
							{
								SetTekiPara(3, new Vector3(303f, 0f, 25f));
								SetTekiPara(6, new Vector3(-74f, 92f, -152f));
								SetTekiPara(6, new Vector3(-74f, 92f, -15f));
								SetTekiPara(3, new Vector3(-8f, 0f, -71f));
								teki_total += 4;
								encount_count = 3;
								encount_timer = 1000f;
							}
						}
					}
					if (stage == 6)
					{
						if (before_stage == 4 | before_stage == 12 | before_stage == 28)
						{
							if (ivtfg[54] == 2 & ivtfg[25] > 0)
							{
								if (encount_count == 1 & model_pos.Z < -52f)
								{
									SetTekiPara(3, new Vector3(-198f, 116f, -243f));
									SetTekiPara(3, new Vector3(-198f, 116f, -405f));
									SetTekiPara(11, new Vector3(-73f, 0f, -5f));
									teki_total += 3;
									encount_count = 2;
									encount_timer = 1000f;
								}
								if (encount_count == 2 & model_pos.Z < -280f)
								{
									SetTekiPara(11, new Vector3(-521f, 0f, -423f));
									SetTekiPara(9, new Vector3(-306f, 116f, -405f));
									SetTekiPara(9, new Vector3(-306f, 116f, -153f));
									SetTekiPara(11, new Vector3(-201f, 116f, -153f));
									teki_total += 4;
									encount_count = 3;
									encount_timer = 1000f;
								}
								// The third step needs model_pos past both limits, Z and X each
								// below -357, rather than past a single line.
								if (encount_count == 3 & model_pos.Z < -357f & model_pos.X < -357f)
								{
									SetTekiPara(11, new Vector3(-459f, 0f, -37f));
									SetTekiPara(3, new Vector3(-384f, 0f, -77f));
									teki_total += 2;
									encount_count = 4;
									encount_timer = 1000f;
								}
							}
						}
						// If the ivtfg[26] test here and the ivtfg conditions above all hold, the
						// two chains advance the same encount_count. A step taken by one is then
						// no longer available to the other in that call.
						if (before_stage == 4 | before_stage == 12 | before_stage == 28)
						{
							if (ivtfg[26] > 0)
							{
								if (encount_count == 1 & model_pos.Z < -152f)
								{
									SetTekiPara(10, new Vector3(-142f, 0f, -1f));
									SetTekiPara(10, new Vector3(-189f, 137f, -405f));
									SetTekiPara(10, new Vector3(-247f, 137f, -405f));
									SetTekiPara(11, new Vector3(-459f, 0f, -490f));
									teki_total += 4;
									encount_count = 2;
									encount_timer = 1000f;
								}
								if (encount_count == 2 & model_pos.Z < -307f)
								{
									SetTekiPara(11, new Vector3(-464f, 0f, -189f));
									SetTekiPara(11, new Vector3(-423f, 0f, -189f));
									SetTekiPara(10, new Vector3(-390f, 0f, -322f));
									SetTekiPara(10, new Vector3(-523f, 0f, -322f));
									teki_total += 4;
									encount_count = 3;
									encount_timer = 1000f;
								}
							}
						}
					}
					if (stage == 8)
					{
						// Stage 8 has a single follow-up step whose trigger depends on the entry
						// stage: Z below -554 when entered from 7, Y below -122 when entered from
						// 9.
						if (encount_count == 1 & before_stage == 7 & model_pos.Z < -554f)
						{
							SetTekiPara(3, new Vector3(-285f, 52f, -725f));
							SetTekiPara(3, new Vector3(-192f, 52f, -672f));
							SetTekiPara(3, new Vector3(-279f, 52f, -765f));
							teki_total += 3;
							encount_count = 2;
							encount_timer = 1000f;
						}
						if (encount_count == 1 & before_stage == 9 & model_pos.Y < -122f)
						{
							SetTekiPara(3, new Vector3(-265f, 12f, 328f));
							SetTekiPara(11, new Vector3(-265f, 12f, 328f));
							SetTekiPara(3, new Vector3(121f, 0f, 589f));
							SetTekiPara(3, new Vector3(121f, 0f, 589f));
							SetTekiPara(11, new Vector3(121f, 0f, 589f));
							teki_total += 5;
							encount_count = 2;
							encount_timer = 1000f;
						}
					}
					if (stage == 10)
					{
						// The four stage 10 steps also bound Y, so a model_pos at the right Z but
						// outside the Y limit does not advance the chain. Steps 3 and 4 switch to
						// Z above -332 and then above 238.
						if (encount_count == 1 & before_stage == 9 & ivtfg[26] == 0 & model_pos.Z < -276f & model_pos.Y > -67f)
						{
							SetTekiPara(10, new Vector3(320f, 237f, -272f));
							SetTekiPara(10, new Vector3(224f, 237f, -272f));
							teki_total += 2;
							encount_count = 2;
							encount_timer = 1000f;
						}
						if (encount_count == 2 & before_stage == 9 & ivtfg[26] == 0 & model_pos.Z < -276f & model_pos.X > 124f & model_pos.Y > -67f)
						{
							SetTekiPara(10, new Vector3(732f, -48f, -483f));
							SetTekiPara(6, new Vector3(465f, 167f, -276f));
							SetTekiPara(6, new Vector3(687f, 167f, -21f));
							teki_total += 3;
							encount_count = 3;
							encount_timer = 1000f;
						}
						if (encount_count == 3 & before_stage == 9 & ivtfg[26] == 0 & model_pos.Z > -332f & model_pos.Y > -32f)
						{
							SetTekiPara(10, new Vector3(-78f, 237f, 353f));
							SetTekiPara(10, new Vector3(-78f, 237f, 353f));
							SetTekiPara(6, new Vector3(133f, 207f, 132f));
							SetTekiPara(6, new Vector3(133f, 349f, -36f));
							teki_total += 4;
							encount_count = 4;
							encount_timer = 1000f;
						}
						if (encount_count == 4 & before_stage == 9 & ivtfg[26] == 0 & model_pos.Z > 238f & model_pos.Y > 46f)
						{
							SetTekiPara(6, new Vector3(333f, 349f, -240f));
							SetTekiPara(6, new Vector3(151f, 349f, -240f));
							SetTekiPara(6, new Vector3(261f, 349f, -176f));
							SetTekiPara(10, new Vector3(737f, 237f, -231f));
							teki_total += 4;
							encount_count = 5;
							encount_timer = 1000f;
						}
					}
					if (stage == 11)
					{
						if (ivtfg[54] < 3)
						{
							// Stage 11 uses teki_total itself as the step: at 0 one call runs and
							// it becomes 1, then at 1 the next call runs and it becomes 2. Since
							// the stage 11 layouts above set it to 6, this chain only runs when
							// neither layout was placed. encount_count and encount_timer are left
							// unchanged.
							if (model_pos.Z < 227f & model_pos.X > -52f && teki_total == 0)
							{
								SetTekiPara(1, new Vector3(-133f, 0f, 384f));
								teki_total = 1;
							}
							if (model_pos.Z > 240f & model_pos.X > -82f & teki_total == 1)
							{
								SetTekiPara(8, new Vector3(-47f, 0f, 151f));
								teki_total = 2;
							}
						}
					}
					if (stage == 12)
					{
						if (before_stage == 14)
						{
							// This chain needs the same ivtfg[25] and ivtfg[54] conditions as the
							// before_stage 14 opening layout, then advances through X and Z limits
							// in three steps.
							if (encount_count == 1 & ivtfg[25] > 0 & ivtfg[54] < 3 & model_pos.X > 131f & model_pos.Z < 426f)
							{
								SetTekiPara(11, new Vector3(52f, 0f, 436f));
								SetTekiPara(9, new Vector3(69f, 0f, 225f));
								SetTekiPara(11, new Vector3(-168f, 85f, 186f));
								teki_total += 3;
								encount_count = 2;
								encount_timer = 1000f;
							}
							if (encount_count == 2 & ivtfg[25] > 0 & ivtfg[54] < 3 & model_pos.X < 87f & model_pos.Z < 248f)
							{
								SetTekiPara(9, new Vector3(149f, 0f, 351f));
								teki_total++;
								encount_count = 3;
								encount_timer = 1000f;
							}
							if (encount_count == 3 & ivtfg[25] > 0 & ivtfg[54] < 3 & model_pos.X < -63f & model_pos.Z < 248f)
							{
								SetTekiPara(9, new Vector3(-34f, 0f, 52f));
								SetTekiPara(9, new Vector3(-45f, 0f, -7f));
								teki_total += 2;
								encount_count = 4;
								encount_timer = 1000f;
							}
						}
					}
					if (stage == 15)
					{
						if (encount_count == 1 & ivtfg[54] > 1 & teki_total < 7 & model_pos.X < 89f & model_pos.Y < 20f)
						{
							SetTekiPara(9, new Vector3(223f, 430f, 195f));
							teki_total++;
							encount_count = 2;
							encount_timer = 1000f;
						}
					}
					if (stage == 17)
					{
						// From before_stage 11 there are two steps, at Z below -357 and then below
						// -968.
						if (encount_count == 1 & before_stage == 11 & model_pos.Z < -357f)
						{
							SetTekiPara(10, new Vector3(-258f, 127f, -982f));
							SetTekiPara(13, new Vector3(-8f, 127f, -848f));
							SetTekiPara(6, new Vector3(-258f, 209f, -982f));
							teki_total += 3;
							encount_count = 2;
							encount_timer = 1000f;
						}
						if (encount_count == 2 & before_stage == 11 & model_pos.Z < -968f)
						{
							SetTekiPara(13, new Vector3(-56f, 127f, -1105f));
							SetTekiPara(6, new Vector3(130f, 209f, -1105f));
							SetTekiPara(6, new Vector3(130f, 209f, -987f));
							SetTekiPara(10, new Vector3(265f, 127f, -987f));
							teki_total += 4;
							encount_count = 3;
							encount_timer = 1000f;
						}
					}
					if (stage == 20)
					{
						if (encount_count == 1 & before_stage == 18 & model_pos.Z > 780f & ivtfg[55] > 1)
						{
							SetTekiPara(14, new Vector3(-186f, 266f, 929f));
							SetTekiPara(14, new Vector3(-293f, 266f, 1155f));
							SetTekiPara(10, new Vector3(-293f, 266f, 1155f));
							SetTekiPara(6, new Vector3(-163f, 354f, 938f));
							teki_total += 2;
							encount_count = 2;
							encount_timer = 1000f;
						}
					}
					if (stage == 21)
					{
						if (encount_count == 1)
						{
							if (before_stage == 20 | before_stage == 22)
							{
								// From 20 or 22, five calls run once Z exceeds -677 and Y is under
								// 144. This step does not change teki_total.
								if (model_pos.Z > -677f & model_pos.Y < 144f)
								{
									SetTekiPara(14, new Vector3(-223f, 266f, 421f));
									SetTekiPara(14, new Vector3(-151f, 266f, 421f));
									SetTekiPara(14, new Vector3(-105f, 266f, 421f));
									SetTekiPara(14, new Vector3(-293f, 266f, 280f));
									SetTekiPara(14, new Vector3(-295f, 266f, 819f));
									encount_count = 2;
									encount_timer = 1000f;
								}
							}
						}
					}
					if (stage == 24)
					{
						// Needs teki_total below 2, so it does not fire while teki_total holds the
						// 10 set by the before_stage 16 layout. Setting ivtfg[24] to 1 here also
						// stops the stage 24 opening layout from matching on a later entry.
						if (encount_count == 1 & before_stage == 16 & teki_total < 2 & ivtfg[24] == 0)
						{
							SetTekiPara(3, new Vector3(706f, 237f, -377f));
							SetTekiPara(11, new Vector3(611f, 237f, -377f));
							SetTekiPara(3, new Vector3(505f, 237f, -377f));
							SetTekiPara(11, new Vector3(411f, 237f, -377f));
							SetTekiPara(3, new Vector3(312f, 237f, -377f));
							SetTekiPara(11, new Vector3(220f, 237f, -377f));
							SetTekiPara(3, new Vector3(128f, 237f, -377f));
							ivtfg[24] = 1;
							teki_total += 7;
							encount_count = 2;
							encount_timer = 1000f;
						}
					}
				}
			}
		}
    }
}
