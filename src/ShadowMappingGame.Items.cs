/*
 * Holds the item tables, the equipment panel drawing and the enemy model loading for the game
 * class. ItemPrice, ItemPPrice, UseItemEffect and ItemRarity each map an item number to an integer
 * through a run of independent if tests, and return 0 for any number they do not list. ItemIcon
 * turns an item number into a 40x40 cell of the body_set sheet. DrawBody uses ItemIcon to draw the
 * five equipped slots over a panel, shifted right when sub_screen is 1, and covers slots whose
 * soubi_kanou flags are 0 when sub_screen is above 1. SetTekiModel loads one model per stage_teki
 * code and swaps its SkinnedEffect parts for CustomSkinnedEffect wrappers around customEffect, so
 * Content and customEffect must be ready before it runs.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace ShadowMapping
{
    public partial class ShadowMappingGame : Microsoft.Xna.Framework.Game
    {
        /// <summary>
        /// Maps item numbers 0 to 32 to a value; the tests have no else, but each number matches at
        /// most one of them. Items 0 and 15 to 20 give 0, as do negative numbers and anything above
        /// 32, because nedan keeps its starting 0 when nothing matches. Item 7, for example, falls
        /// through every other test and returns 26.
        /// </summary>
        private int ItemPrice( int ItemNo ){
            int nedan = 0;
            if( ItemNo == 0 ){ nedan = 0;}
            if( ItemNo == 1 ){ nedan = 20;}
            if( ItemNo == 2 ){ nedan = 100;}
            if( ItemNo == 3 ){ nedan = 200;}
            if( ItemNo == 4 ){ nedan = 60;}
            if( ItemNo == 5 ){ nedan = 120;}
            if( ItemNo == 6 ){ nedan = 100;}
            if( ItemNo == 7 ){ nedan = 26;}
            if( ItemNo == 8 ){ nedan = 32;}
            if( ItemNo == 9 ){ nedan = 48;}
            if( ItemNo == 10 ){nedan = 100;}
            if( ItemNo == 11 ){nedan = 100;}
            if( ItemNo == 12 ){nedan = 100;}
            if( ItemNo == 13 ){nedan = 100;}
            if( ItemNo == 14 ){nedan = 100;}
            if( ItemNo == 15 ){nedan = 0;}
            if( ItemNo == 16 ){nedan = 0;}
            if( ItemNo == 17 ){nedan = 0;}
            if( ItemNo == 18 ){nedan = 0;}
            if( ItemNo == 19 ){nedan = 0;}
            if( ItemNo == 20 ){nedan = 0;}
            if( ItemNo == 21 ){nedan = 180;}
            if( ItemNo == 22 ){nedan = 240;}
            if( ItemNo == 23 ){nedan = 320;}
            if( ItemNo == 24 ){nedan = 480;}
            if( ItemNo == 25 ){nedan = 480;}
            if( ItemNo == 26 ){nedan = 600;}
            if( ItemNo == 27 ){nedan = 1600;}
            if( ItemNo == 28 ){nedan = 2200;}
            if( ItemNo == 29 ){nedan = 2600;}
            if( ItemNo == 30 ){nedan = 3000;}
            if( ItemNo == 31 ){nedan = 4000;}
            if( ItemNo == 32 ){nedan = 8000;}
            return nedan;
        }


        /// <summary>
        /// A second table over the same 0 to 32 range as ItemPrice, built the same way, so unlisted
        /// numbers and items 0 and 15 to 20 also return 0. For each number it is looked up on its
        /// own; for item 1 it returns 8 where ItemPrice returns 20, while for item 12 it returns
        /// 160 against ItemPrice's 100.
        /// </summary>
        private int ItemPPrice( int ItemNo ){
            int nedan = 0;
            if( ItemNo == 0  ){nedan = 0;}
            if( ItemNo == 1  ){nedan = 8;}
            if( ItemNo == 2  ){nedan = 40;}
            if( ItemNo == 3  ){nedan = 80;}
            if( ItemNo == 4  ){nedan = 20;}
            if( ItemNo == 5  ){nedan = 60;}
            if( ItemNo == 6  ){nedan = 28;}
            if( ItemNo == 7  ){nedan = 12;}
            if( ItemNo == 8  ){nedan = 16;}
            if( ItemNo == 9  ){nedan = 20;}
            if( ItemNo == 10 ){nedan = 100;}
            if( ItemNo == 11 ){nedan = 100;}
            if( ItemNo == 12 ){nedan = 160;}
            if( ItemNo == 13 ){nedan = 160;}
            if( ItemNo == 14 ){nedan = 300;}
            if( ItemNo == 15 ){nedan = 0;}
            if( ItemNo == 16 ){nedan = 0;}
            if( ItemNo == 17 ){nedan = 0;}
            if( ItemNo == 18 ){nedan = 0;}
            if( ItemNo == 19 ){nedan = 0;}
            if( ItemNo == 20 ){nedan = 0;}
            if( ItemNo == 21 ){nedan = 100;}
            if( ItemNo == 22 ){nedan = 140;}
            if( ItemNo == 23 ){nedan = 180;}
            if( ItemNo == 24 ){nedan = 200;}
            if( ItemNo == 25 ){nedan = 200;}
            if( ItemNo == 26 ){nedan = 300;}
            if( ItemNo == 27 ){nedan = 720;}
            if( ItemNo == 28 ){nedan = 800;}
            if( ItemNo == 29 ){nedan = 880;}
            if( ItemNo == 30 ){nedan = 1000;}
            if( ItemNo == 31 ){nedan = 1600;}
            if( ItemNo == 32 ){nedan = 3000;}
            return nedan;
        }

        /// <summary>
        /// Returns a code only for items 1 to 19; item 0, item 20 and items 21 to 32 fall through
        /// to 0 even though ItemPrice gives most of those a value. Items 15 to 19 all share the
        /// same code 99. The codes are passed back unchanged, so what each one means is settled by
        /// whoever calls this.
        /// </summary>
        private int UseItemEffect( int ItemNo ){
            int koka = 0;
            if( ItemNo == 1 ){koka = 10050;}
            if( ItemNo == 2 ){koka = 10100;}
            if( ItemNo == 3 ){koka = 10250;}
            if( ItemNo == 4 ){koka = 20030;}
            if( ItemNo == 5 ){koka = 20060;}
            if( ItemNo == 6 ){koka = 29999;}
            if( ItemNo == 7 ){koka =  1;}
            if( ItemNo == 8 ){koka =  2;}
            if( ItemNo == 9 ){koka =  3;}
            if( ItemNo == 10){koka = 50020;}
            if( ItemNo == 11){koka = 60010;}
            if( ItemNo == 12){koka = 70002;}
            if( ItemNo == 13){koka = 80002;}
            if( ItemNo == 14){koka = 90002;}
            if( ItemNo == 15){koka = 99;}
            if( ItemNo == 16){koka = 99;}
            if( ItemNo == 17){koka = 99;}
            if( ItemNo == 18){koka = 99;}
            if( ItemNo == 19){koka = 99;}
            return koka;
        }


        /// <summary>
        /// Levels run from 0 to 6 over items 0 to 32, with anything else giving 0. Items 15 to 19
        /// share the top level 6 and item 20 drops back to 0. Item 14 is 3 while items 10 to 13 are
        /// 1, and item 22 is 2 while the items on either side of it are 1.
        /// </summary>
        private int ItemRarity( int ItemNo ){
            int level = 0;
            if( ItemNo == 0  ){level = 0;}
            if( ItemNo == 1  ){level = 0;}
            if( ItemNo == 2  ){level = 0;}
            if( ItemNo == 3  ){level = 1;}

            if( ItemNo == 4  ){level = 0;}
            if( ItemNo == 5  ){level = 0;}
            if( ItemNo == 6  ){level = 0;}

            if( ItemNo == 7  ){level = 0;}
            if( ItemNo == 8  ){level = 0;}
            if( ItemNo == 9  ){level = 0;}

            if( ItemNo == 10 ){level = 1;}
            if( ItemNo == 11 ){level = 1;}
            if( ItemNo == 12 ){level = 1;}
            if( ItemNo == 13 ){level = 1;}
            if( ItemNo == 14 ){level = 3;}

            if( ItemNo == 15 ){level = 6;}
            if( ItemNo == 16 ){level = 6;}
            if( ItemNo == 17 ){level = 6;}
            if( ItemNo == 18 ){level = 6;}
            if( ItemNo == 19 ){level = 6;}
            if( ItemNo == 20 ){level = 0;}

            if( ItemNo == 21 ){level = 1;}
            if( ItemNo == 22 ){level = 2;}
            if( ItemNo == 23 ){level = 1;}
            if( ItemNo == 24 ){level = 1;}
            if( ItemNo == 25 ){level = 1;}

            if( ItemNo == 26 ){level = 2;}
            if( ItemNo == 27 ){level = 2;}
            if( ItemNo == 28 ){level = 3;}
            if( ItemNo == 29 ){level = 3;}
            if( ItemNo == 30 ){level = 3;}
            if( ItemNo == 31 ){level = 4;}
            if( ItemNo == 32 ){level = 5;}

            return level;
        }

        /// <summary>
        /// Treats itemno as tens and units: the tens pick a sheet column at x = 240 + 40*mei and
        /// the units pick a row at y = 40*kuzu, with each cell 40x40. Because it calls
        /// spriteBatch.Draw, it must run between spriteBatch.Begin and End.
        /// </summary>
        private void ItemIcon( float sx , float sy , int itemno ){
        int mei = 0;
        while( itemno >= mei*10 ){ mei++;} mei--;
        // Example: for itemno 23 the loop stops with mei at 3 and the decrement makes it 2, so
        // kuzu is 3 and the source rectangle starts at (320, 120). For a negative itemno the loop
        // never runs, so mei ends at -1.
        int kuzu = itemno - mei*10;
        spriteBatch.Draw(body_set, new Vector2( sx,sy ), new Rectangle((240+mei*40), kuzu*40 , 40, 40),Color.White);
        }

      private void DrawBody(){
        // hosei moves the whole panel 105 pixels right only when sub_screen is 1; on every other
        // screen it stays 0.
        int hosei = 0;
        if( sub_screen == 1 ){hosei = 105;}

 // onoff_hi chooses between two 68x70 cells at the same screen spot, one at sheet row 490 and the
 // other at row 560.
 if(  onoff_hi  ){
  spriteBatch.Draw(body_set, new Vector2( 790+hosei,405 ), new Rectangle( 297, 490, 68, 70 ),Color.White);
}else{
  spriteBatch.Draw(body_set, new Vector2( 790+hosei,405 ), new Rectangle( 297, 560, 68, 70 ),Color.White);
 }
 
 
      // The 240x340 panel comes from the top left of body_set and is drawn before the slot icons
      // that are placed over it.
      spriteBatch.Draw(body_set, new Vector2( 800+hosei,140 ), new Rectangle( 0, 0, 240, 340 ),Color.White);

 
     // The five slots are placed at fixed offsets from x = 800 + hosei. The body uses two slots
     // side by side, body_set_body1 and body_set_body2, and each slot value goes through
     // ItemIcon's column and row mapping.
     ItemIcon( 800+93+hosei, 160 , body_set_head);
     ItemIcon( 800+71+hosei, 300 , body_set_body1);
     ItemIcon( 800+115+hosei, 300 , body_set_body2);
     ItemIcon( 800+1+hosei, 393 , body_set_handR);
     ItemIcon( 800+182+hosei, 393 , body_set_handL);

     // This block runs only when sub_screen is above 1, and hosei is always 0 then, so these
     // coordinates, which leave hosei out, line up with the icons drawn above. Each slot whose
     // soubi_kanou flag is 0 gets the 40x40 cell at (0, 340) drawn over it.
     if( sub_screen > 1 ){
      if( soubi_kanou_head == 0 ){ spriteBatch.Draw(body_set, new Vector2( 800+93, 160 ), new Rectangle( 0 , 340 , 40 , 40 ),Color.White);}
      // A single body flag covers both body slots, so both overlays are drawn together or not at
      // all.
      if( soubi_kanou_body == 0 ){ spriteBatch.Draw(body_set, new Vector2( 800+71, 300 ), new Rectangle( 0 , 340 , 40 , 40 ),Color.White);
                                  spriteBatch.Draw(body_set, new Vector2( 800+115, 300 ), new Rectangle( 0 , 340 , 40 , 40 ),Color.White);}
      if( soubi_kanou_handR == 0){ spriteBatch.Draw(body_set, new Vector2( 800+1, 393 ), new Rectangle( 0 , 340 , 40 , 40 ),Color.White);}
      if( soubi_kanou_handL == 0){ spriteBatch.Draw(body_set, new Vector2( 800+182, 393 ), new Rectangle( 0 , 340 , 40 , 40 ),Color.White);}
     }
     
     }

    /// <summary>
    /// Walks teki_model by index and reads the matching stage_teki entry, so stage_teki must be at
    /// least as long as teki_model or the read throws. Each code from 1 to 14 loads its own asset,
    /// except that codes 1 and 5 both load "mons_a" and there is no branch for 7. A slot holding 7,
    /// 0 or any other unlisted code keeps whatever teki_model[i] already held, which may be null or
    /// a model left from an earlier call.
    /// </summary>
    private  void SetTekiModel(){
      for ( int i = 0; i<teki_model.Length; i++ ) {
         if( stage_teki[i] == 1 ){teki_model[i] = Content.Load<Model>("mons_a" );
           // Every part whose effect is a SkinnedEffect gets its own new CustomSkinnedEffect
           // around the shared customEffect; parts with any other effect type are left as they
           // are. ContentManager returns the same cached Model for repeated loads of one asset
           // name, so this swap changes that shared instance for every slot that uses it.
           foreach (ModelMesh mesh in teki_model[i].Meshes) {
               foreach (ModelMeshPart part in mesh.MeshParts) {
                    var skinnedEffect = part.Effect as SkinnedEffect;
                    if (skinnedEffect != null) {
                        // A fresh wrapper is made for each part, so parts do not share wrapper
                        // state, though all of them build on the one customEffect object.
                        var customSkinnedEffect = new SkinnedEffectExtension.CustomSkinnedEffect(customEffect);
                        // The copy is taken from the part's original SkinnedEffect before
                        // part.Effect is replaced, while that original is still reachable.
                        customSkinnedEffect.CopyFromSkinnedEffect(skinnedEffect);
                        part.Effect = customSkinnedEffect;
                    }
                }
           }
         }
         // Code 2 repeats the same load-and-swap steps with the "mons_b" asset.
         if( stage_teki[i] == 2 ){teki_model[i] = Content.Load<Model>("mons_b" );
           foreach (ModelMesh mesh in teki_model[i].Meshes) {
               foreach (ModelMeshPart part in mesh.MeshParts) {
                    var skinnedEffect = part.Effect as SkinnedEffect;
                    if (skinnedEffect != null) {
                        var customSkinnedEffect = new SkinnedEffectExtension.CustomSkinnedEffect(customEffect);
                        customSkinnedEffect.CopyFromSkinnedEffect(skinnedEffect);
                        part.Effect = customSkinnedEffect;
                    }
                }
           }
         }
       //mons_c
         if( stage_teki[i] == 3 ){teki_model[i] = Content.Load<Model>("mons_c" );
           foreach (ModelMesh mesh in teki_model[i].Meshes) {
               foreach (ModelMeshPart part in mesh.MeshParts) {
                    var skinnedEffect = part.Effect as SkinnedEffect;
                    if (skinnedEffect != null) {
                        var customSkinnedEffect = new SkinnedEffectExtension.CustomSkinnedEffect(customEffect);
                        customSkinnedEffect.CopyFromSkinnedEffect(skinnedEffect);
                        part.Effect = customSkinnedEffect;
                    }
                }
           }
         }
       //mons_d
         if( stage_teki[i] == 4 ){teki_model[i] = Content.Load<Model>("mons_d" );
           foreach (ModelMesh mesh in teki_model[i].Meshes) {
               foreach (ModelMeshPart part in mesh.MeshParts) {
                    var skinnedEffect = part.Effect as SkinnedEffect;
                    if (skinnedEffect != null) {
                        var customSkinnedEffect = new SkinnedEffectExtension.CustomSkinnedEffect(customEffect);
                        customSkinnedEffect.CopyFromSkinnedEffect(skinnedEffect);
                        part.Effect = customSkinnedEffect;
                    }
                }
           }
         }
       //mons_a
         if( stage_teki[i] == 5 ){teki_model[i] = Content.Load<Model>("mons_a" );
           foreach (ModelMesh mesh in teki_model[i].Meshes) {
               foreach (ModelMeshPart part in mesh.MeshParts) {
                    var skinnedEffect = part.Effect as SkinnedEffect;
                    if (skinnedEffect != null) {
                        var customSkinnedEffect = new SkinnedEffectExtension.CustomSkinnedEffect(customEffect);
                        customSkinnedEffect.CopyFromSkinnedEffect(skinnedEffect);
                        part.Effect = customSkinnedEffect;
                    }
                }
           }
         }
       //mons_f
         if( stage_teki[i] == 6 ){teki_model[i] = Content.Load<Model>("mons_f" );
           foreach (ModelMesh mesh in teki_model[i].Meshes) {
               foreach (ModelMeshPart part in mesh.MeshParts) {
                    var skinnedEffect = part.Effect as SkinnedEffect;
                    if (skinnedEffect != null) {
                        var customSkinnedEffect = new SkinnedEffectExtension.CustomSkinnedEffect(customEffect);
                        customSkinnedEffect.CopyFromSkinnedEffect(skinnedEffect);
                        part.Effect = customSkinnedEffect;
                    }
                }
           }
         }
       //mons_g
         if( stage_teki[i] == 8 ){teki_model[i] = Content.Load<Model>("mons_g" );
           foreach (ModelMesh mesh in teki_model[i].Meshes) {
               foreach (ModelMeshPart part in mesh.MeshParts) {
                    var skinnedEffect = part.Effect as SkinnedEffect;
                    if (skinnedEffect != null) {
                        var customSkinnedEffect = new SkinnedEffectExtension.CustomSkinnedEffect(customEffect);
                        customSkinnedEffect.CopyFromSkinnedEffect(skinnedEffect);
                        part.Effect = customSkinnedEffect;
                    }
                }
           }
         }
       //mons_h
         if( stage_teki[i] == 9 ){teki_model[i] = Content.Load<Model>("mons_h" );
           foreach (ModelMesh mesh in teki_model[i].Meshes) {
               foreach (ModelMeshPart part in mesh.MeshParts) {
                    var skinnedEffect = part.Effect as SkinnedEffect;
                    if (skinnedEffect != null) {
                        var customSkinnedEffect = new SkinnedEffectExtension.CustomSkinnedEffect(customEffect);
                        customSkinnedEffect.CopyFromSkinnedEffect(skinnedEffect);
                        part.Effect = customSkinnedEffect;
                    }
                }
           }
         }
       //mons_i
         if( stage_teki[i] == 10){teki_model[i] = Content.Load<Model>("mons_i" );
           foreach (ModelMesh mesh in teki_model[i].Meshes) {
               foreach (ModelMeshPart part in mesh.MeshParts) {
                    var skinnedEffect = part.Effect as SkinnedEffect;
                    if (skinnedEffect != null) {
                        var customSkinnedEffect = new SkinnedEffectExtension.CustomSkinnedEffect(customEffect);
                        customSkinnedEffect.CopyFromSkinnedEffect(skinnedEffect);
                        part.Effect = customSkinnedEffect;
                    }
                }
           }
         }
       //mons_j
         if( stage_teki[i] == 11){teki_model[i] = Content.Load<Model>("mons_j" );
           foreach (ModelMesh mesh in teki_model[i].Meshes) {
               foreach (ModelMeshPart part in mesh.MeshParts) {
                    var skinnedEffect = part.Effect as SkinnedEffect;
                    if (skinnedEffect != null) {
                        var customSkinnedEffect = new SkinnedEffectExtension.CustomSkinnedEffect(customEffect);
                        customSkinnedEffect.CopyFromSkinnedEffect(skinnedEffect);
                        part.Effect = customSkinnedEffect;
                    }
                }
           }
         }
       //mons_k
         if( stage_teki[i] == 12){teki_model[i] = Content.Load<Model>("mons_k" );
           foreach (ModelMesh mesh in teki_model[i].Meshes) {
               foreach (ModelMeshPart part in mesh.MeshParts) {
                    var skinnedEffect = part.Effect as SkinnedEffect;
                    if (skinnedEffect != null) {
                        var customSkinnedEffect = new SkinnedEffectExtension.CustomSkinnedEffect(customEffect);
                        customSkinnedEffect.CopyFromSkinnedEffect(skinnedEffect);
                        part.Effect = customSkinnedEffect;
                    }
                }
           }
         }
       //mons_l
         if( stage_teki[i] == 13){teki_model[i] = Content.Load<Model>("mons_l" );
           foreach (ModelMesh mesh in teki_model[i].Meshes) {
               foreach (ModelMeshPart part in mesh.MeshParts) {
                    var skinnedEffect = part.Effect as SkinnedEffect;
                    if (skinnedEffect != null) {
                        var customSkinnedEffect = new SkinnedEffectExtension.CustomSkinnedEffect(customEffect);
                        customSkinnedEffect.CopyFromSkinnedEffect(skinnedEffect);
                        part.Effect = customSkinnedEffect;
                    }
                }
           }
         }
       //mons_m
         if( stage_teki[i] == 14){teki_model[i] = Content.Load<Model>("mons_m" );
           foreach (ModelMesh mesh in teki_model[i].Meshes) {
               foreach (ModelMeshPart part in mesh.MeshParts) {
                    var skinnedEffect = part.Effect as SkinnedEffect;
                    if (skinnedEffect != null) {
                        var customSkinnedEffect = new SkinnedEffectExtension.CustomSkinnedEffect(customEffect);
                        customSkinnedEffect.CopyFromSkinnedEffect(skinnedEffect);
                        part.Effect = customSkinnedEffect;
                    }
                }
           }
         }
       
       
       
       
       }
     }
    }
}
