/*
 * Builds the client's table of crop looks. SetupCropDisplays asks Content.SpriteSheet for a set of
 * sheets with their cell sizes, then adds one CropDisplayData per crop to a list and returns that
 * list. Each entry pairs an Id string with an array of CropDisplayStage values, and each stage
 * names a sheet, a FrameAnimation over cell indices in that sheet, and sometimes Horizontal and
 * Offset3D. Several entries share one sheet: fungiSheet serves all six mushroom entries and
 * berryBushSheet serves both currant entries. The method keeps no state of its own, so each call
 * repeats every Content.SpriteSheet call and returns a new list.
 */
using System.Collections.Generic;
using MonoGame.IMEHelper;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;

namespace Calratec.Data
{
    public partial class ClientDataSetup
    {
        /// <summary>
        /// Returns one CropDisplayData per crop, each keyed by an Id string of the form
        /// "crop_display:...". Stages are listed in order, so the index of a stage in its array is
        /// the index of the growth stage it draws. Adding, removing or reordering a stage shifts
        /// every later stage onto a different sprite. Every FrameAnimation here is built with its
        /// last argument true. Most frame lists hold a single index, so most stages show one still
        /// frame.
        /// </summary>
        private static List<CropDisplayData> SetupCropDisplays()
        {
            // The list is filled in the order of the Add calls below, and each entry's Id is the
            // only thing that tells the entries apart. Nothing in this method checks for a
            // repeated Id. A second entry with the same Id is simply added alongside the first.
            List<CropDisplayData> cropDisplayDatas = new List<CropDisplayData>();

            // The two trailing numbers passed to Content.SpriteSheet are the cell width and height
            // in pixels. Frame indices in the stages below count cells in the sheet they use, so
            // an index only means something together with its own sheet's cell size. For example,
            // index 70 on this 18x18 sheet and index 70 on the 16x32 wheat sheet point at
            // different regions.
            SpriteSheet wheatProneSheet = Content.SpriteSheet("media/interface/icons/general/itemsheet2", 18, 18);
            // Cabbage stages 1 to 7 read this 16x16 sheet, and each shows frame (stage index − 1).
            // For example, stage 4 shows frame 3. The sheet must therefore hold at least seven
            // cells, indices 0 to 6. Its cells are 16x16, smaller than the 18x18 cells of
            // cabbageProneSheet that stage 0 uses, so the first cabbage stage and the rest are cut
            // from grids of different sizes.
            SpriteSheet cabbageSheet = Content.SpriteSheet("media/sprites/flora/cabbage", 16, 16);
            // This sheet is used only for the first cabbage stage. That stage is drawn flat, while
            // every later cabbage stage uses the 16x16 cabbage sheet.
            SpriteSheet cabbageProneSheet = Content.SpriteSheet("media/interface/icons/survival_alchemy/iconset_16x16_01_standalone", 18, 18);
            // Wheat stages 1 to 7 read this sheet. Each stage takes four consecutive cells, so
            // stage n shows frames 4(n − 1) to 4(n − 1) + 3. For example, stage 3 shows frames 8,
            // 9, 10 and 11, and stage 7 shows 24 to 27. The sheet must hold at least 28 cells of
            // 16x32, and inserting a stage in the middle means renumbering every later group of
            // four.
            SpriteSheet wheatSheet = Content.SpriteSheet("media/sprites/flora/wheat_animated", 16, 32);
            // Loaded with 16x16 cells, the same cell size as cabbageSheet, seedsSheet and
            // fungiSheet. With that size, an index counts the same grid positions across those
            // sheets as long as their images have the same width.
            SpriteSheet plantsSheet = Content.SpriteSheet("media/sprites/flora/plants_animated", 16, 16);
            // Loaded with 18x18 cells, like wheatProneSheet and cabbageProneSheet. Any index used
            // with it would count cells on that 18x18 grid, not on the 16x16 grids of the flora
            // sheets.
            SpriteSheet icons1SpriteSheet = Content.SpriteSheet("media/interface/icons/fantasy/iconset_16x16_01_standalone", 18, 18);
            // This sheet, like grapevineSheet3, icons1SpriteSheet, plantsSheet, seedsSheet and the
            // second-to-last, is loaded here but not referenced by any entry built in this method.
            SpriteSheet oliveSheet3 = Content.SpriteSheet("media/sprites/flora/planted_olive_tree1", 48, 48);
            // Olive stages 0 to 7 read this 16x32 sheet, one cell per stage, and the frame equals
            // the stage index: stage 5 shows frame 5. Eight stages need cells 0 to 7. The flat
            // early stages and the upright later stages come from the same sheet; only Horizontal
            // and Offset3D differ.
            SpriteSheet oliveSheet = Content.SpriteSheet("media/sprites/flora/planted_olive_tree4", 16, 32);
            // Loaded with 32x32 cells, a different grid from the 16x32 grapevineSheet below. Index
            // 1 on this sheet and index 1 on grapevineSheet therefore point at regions of
            // different sizes and positions.
            SpriteSheet grapevineSheet3 = Content.SpriteSheet("media/sprites/flora/planted_grapevine", 32, 32);
            // Grape stages 0 to 7 read this 16x32 sheet, and the frame equals the stage index.
            // Only stage 0 is flat (Horizontal = true) with the Z offset of −8, so it still reads
            // cell 0 of this upright-sized 16x32 grid.
            SpriteSheet grapevineSheet = Content.SpriteSheet("media/sprites/flora/planted_grapevine2", 16, 32);
            // This is the only sheet loaded with a non-zero fourth or fifth argument; it is passed
            // 0 and -32. The other four-argument loads pass 0, 0. Changing these two values
            // affects every stage of "crop_display:tree".
            SpriteSheet treeSheet = Content.SpriteSheet("media/sprites/flora/planted_tree", 48, 80, 0, -32);
            // The apple tree entry reads cells 0 to 3 of this sheet. The cells are 64x80, wider
            // than the 48x80 cells of treeSheet. The fourth and fifth arguments are 0, 0 here,
            // while treeSheet passes 0, −32. Apple and plain tree therefore carry the same
            // Offset3D values per stage but are still loaded with different settings for their
            // sheets.
            SpriteSheet appleTreeSheet = Content.SpriteSheet("media/sprites/flora/apple_tree_growth", 64, 80, 0, 0);
            // Apricot tree stages read cells 0 to 3 of this sheet, with the last stage repeating
            // cell 3. Its cells are 64x64, the only square tree grid apart from the 80x80 pine
            // sheet, and it passes 0, 0 as its last two arguments.
            SpriteSheet apricotTreeSheet = Content.SpriteSheet("media/sprites/flora/apricot_tree_growth", 64, 64, 0, 0);
            // Palm stages read cells 6 to 10 of this sheet. The sheet must therefore hold at least
            // eleven 48x80 cells even though cells 0 to 5 are never named here. The cell size
            // matches treeSheet, but this load passes 0, 0 rather than 0, −32. The palm stages
            // instead carry Y offsets from −10 to −6 in their own Offset3D.
            SpriteSheet palmTreeSheet = Content.SpriteSheet("media/sprites/flora/desert/palmtree", 48, 80, 0, 0);
            // Pine stages read cells 0 to 3 of this sheet, which uses 80x80 cells, the largest of
            // any sheet here. As with the other trees, cell 3 is shown by both of the last two
            // stages.
            SpriteSheet pineTreeSheet = Content.SpriteSheet("media/sprites/flora/stone_pine_growth", 80, 80, 0, 0);
            // Bay leaf stages 0 to 5 read this 16x32 sheet, and the frame equals the stage index.
            // Stage 0 reads cell 0 flat at Z −8, and the five upright stages read cells 1 to 5 at
            // Y −1.
            SpriteSheet bayLeafSheet = Content.SpriteSheet("media/sprites/flora/planted_bayleaf", 16, 32);
            // Mint stages read cells 1 to 5 of this 32x32 sheet. Stage 0 and stage 1 both read
            // cell 1, so stage k reads cell max(k, 1): stage 3 reads cell 3. The sheet needs at
            // least six cells even though its first one is not named.
            SpriteSheet mintSheet = Content.SpriteSheet("media/sprites/flora/planted_mint", 32, 32);
            // Aloe stages 0 to 4 read this 32x32 sheet, and the frame equals the stage index.
            // Every stage is upright (Horizontal = false), unlike most crops here, whose stage 0
            // is flat.
            SpriteSheet aloeVeraSheet = Content.SpriteSheet("media/sprites/flora/desert/aloe", 32, 32);
            // Loaded with 16x16 cells, the same grid size as fungiSheet and cabbageSheet.
            SpriteSheet seedsSheet = Content.SpriteSheet("media/sprites/flora/seeds", 16, 16);
            // Ember orchid stages 0 to 5 read this 16x32 sheet, and the frame equals the stage
            // index. No stage sets Offset3D and the entry sets none either.
            SpriteSheet emberOrchidSheet = Content.SpriteSheet("media/sprites/flora/planted_ember_orchid", 16, 32);
            // Blackberry stages read cells 0 to 4 and then cell 6 of this 48x32 sheet. For
            // example, stage 5 shows cell 6, not cell 5. The sheet must hold at least seven cells.
            // Its cell size matches berryBushSheet, but the two are separate images, so equal
            // indices on them show different pictures.
            SpriteSheet blackberryBushSheet = Content.SpriteSheet("media/sprites/flora/blackberry_bush", 48, 32);
            // Both currant entries read this 48x32 sheet. Redcurrant stage k reads cell k (0 to 6)
            // and whitecurrant stage k reads cell k + 6 (6 to 11), so the sheet must hold at least
            // twelve cells. Moving either range shifts the other entry only if the indices in its
            // stages are edited too.
            SpriteSheet berryBushSheet = Content.SpriteSheet("media/sprites/flora/berry_bushes", 48, 32);
            // All six mushroom entries read one cell each from this 16x16 sheet: amanita_1 reads
            // 0, amanita_2 reads 1, boletus_1 reads 2, boletus_2 reads 3, chanterelle_1 reads 4
            // and chanterelle_2 reads 5. The sheet must hold at least six cells, and each
            // mushroom's look depends on its single index here.
            SpriteSheet fungiSheet = Content.SpriteSheet("media/sprites/flora/mushrooms", 16, 16);
            // Pepper stages 0 to 5 read this sheet, and the frame equals the stage index. Its
            // 32x48 cells are the only ones here taller than wide that are not 16 pixels wide,
            // apart from the tree and bush sheets.
            SpriteSheet pepperSheet = Content.SpriteSheet("media/sprites/flora/planted_pepper", 32, 48);
            // Flax stages 0 to 5 read this 16x32 sheet, and the frame equals the stage index.
            // Stage 0 reads cell 0 flat; stages 1 to 5 read cells 1 to 5 upright at Z −2.
            SpriteSheet flaxSheet = Content.SpriteSheet("media/sprites/flora/planted_flax", 16, 32);
            // Coriander stages 0 to 5 read this 32x32 sheet, and the frame equals the stage index.
            // The variable keeps the spelling coriandrSheet, and the coriander entry refers to it
            // by that name.
            SpriteSheet coriandrSheet = Content.SpriteSheet("media/sprites/flora/planted_coriander", 32, 32);

            // The Offset3D of (0, -1, -1) is set on the whole wheat entry rather than on its
            // stages. None of the eight wheat stages sets its own offset.
            cropDisplayDatas.Add(new CropDisplayData()
            {
                Id = "crop_display:wheat",
                Offset3D = new Vector3(0, -1, -1),
                Stages = new CropDisplayStage[]
                {
                    new CropDisplayStage { Sprite = wheatProneSheet,
                        Animation = new FrameAnimation(1, new int[] { 70 }, true), Horizontal = true },
                    new CropDisplayStage { Sprite = wheatSheet,
                        Animation = new FrameAnimation(5, new int[] { 0, 1, 2, 3, }, true) },
                    new CropDisplayStage { Sprite = wheatSheet,
                        Animation = new FrameAnimation(5, new int[] { 4, 5, 6, 7, }, true) },
                    new CropDisplayStage { Sprite = wheatSheet,
                        Animation = new FrameAnimation(4, new int[] { 8, 9, 10, 11 }, true) },
                    new CropDisplayStage { Sprite = wheatSheet,
                        Animation = new FrameAnimation(3, new int[] { 12, 13, 14, 15 }, true) },
                    new CropDisplayStage { Sprite = wheatSheet,
                        Animation = new FrameAnimation(3, new int[] { 16, 17, 18, 19 }, true) },
                    new CropDisplayStage { Sprite = wheatSheet,
                        Animation = new FrameAnimation(3, new int[] { 20, 21, 22, 23 }, true) },
                    new CropDisplayStage { Sprite = wheatSheet,
                        Animation = new FrameAnimation(3, new int[] { 24, 25, 26, 27 }, true) }
                }
            });

            // Cabbage has eight stages like wheat, and its FrameAnimation first arguments follow
            // the same run: 1, 5, 5, 4, 3, 3, 3, 3. Unlike wheat it sets no entry-level Offset3D.
            // Stage 0 reads index 6 of cabbageProneSheet and stage 7 reads index 6 of
            // cabbageSheet. These are two different pictures with the same number, because each
            // index counts cells on its own stage's sheet.
            cropDisplayDatas.Add(new CropDisplayData()
            {
                Id = "crop_display:cabbage",
                Stages = new CropDisplayStage[]
                {
                    new CropDisplayStage { Sprite = cabbageProneSheet,
                        Animation = new FrameAnimation(1, new int[] { 6 }, true), Horizontal = true },
                    new CropDisplayStage { Sprite = cabbageSheet,
                        Animation = new FrameAnimation(5, new int[] { 0}, true) },
                    new CropDisplayStage { Sprite = cabbageSheet,
                        Animation = new FrameAnimation(5, new int[] { 1}, true) },
                    new CropDisplayStage { Sprite = cabbageSheet,
                        Animation = new FrameAnimation(4, new int[] { 2}, true) },
                    new CropDisplayStage { Sprite = cabbageSheet,
                        Animation = new FrameAnimation(3, new int[] { 3}, true) },
                    new CropDisplayStage { Sprite = cabbageSheet,
                        Animation = new FrameAnimation(3, new int[] { 4}, true) },
                    new CropDisplayStage { Sprite = cabbageSheet,
                        Animation = new FrameAnimation(3, new int[] { 5}, true) },
                    new CropDisplayStage { Sprite = cabbageSheet,
                        Animation = new FrameAnimation(3, new int[] { 6}, true) }
                }
            });

            // The mushroom entries all share fungiSheet and never change sprite between stages.
            // The two-stage entries repeat the same frame in both stages. The one-stage entries
            // such as "_2" have a single stage, so any caller asking for stage 1 of them would
            // index past the array.
            cropDisplayDatas.Add(new CropDisplayData()
            {
                Id = "crop_display:mushroom_boletus_1",
                Stages = new CropDisplayStage[]
                {
                    new CropDisplayStage { Sprite = fungiSheet,
                        Animation = new FrameAnimation(2, new int[] { 2 }, true) },
                    new CropDisplayStage { Sprite = fungiSheet,
                        Animation = new FrameAnimation(2, new int[] { 2 }, true) },
                }
            });

            // Both amanita_1 stages read cell 0 of fungiSheet with first argument 2, so moving
            // from stage 0 to stage 1 changes nothing on screen. Its index is one below
            // amanita_2's, which reads cell 1.
            cropDisplayDatas.Add(new CropDisplayData()
            {
                Id = "crop_display:mushroom_amanita_1",
                Stages = new CropDisplayStage[]
                {
                    new CropDisplayStage { Sprite = fungiSheet,
                        Animation = new FrameAnimation(2, new int[] { 0 }, true) },
                    new CropDisplayStage { Sprite = fungiSheet,
                        Animation = new FrameAnimation(2, new int[] { 0 }, true) },
                }
            });

            // This entry has a single stage reading cell 1 of fungiSheet with first argument 2.
            // Any stage index other than 0 is outside its one-element Stages array.
            cropDisplayDatas.Add(new CropDisplayData()
            {
                Id = "crop_display:mushroom_amanita_2",
                Stages = new CropDisplayStage[]
                {
                    new CropDisplayStage { Sprite = fungiSheet,
                        Animation = new FrameAnimation(2, new int[] { 1 }, true) },
                }
            });

            // This entry has a single stage reading cell 3 of fungiSheet. Its first argument is 1,
            // not the 2 that both boletus_1 stages use, so the two boletus entries differ in that
            // argument as well as in the cell.
            cropDisplayDatas.Add(new CropDisplayData()
            {
                Id = "crop_display:mushroom_boletus_2",
                Stages = new CropDisplayStage[]
                {
                    new CropDisplayStage { Sprite = fungiSheet,
                        Animation = new FrameAnimation(1, new int[] { 3 }, true) },
                }
            });

            // Both chanterelle_1 stages read cell 4 of fungiSheet, and both pass 1 as the first
            // argument. Like the other two-stage mushrooms, its two stages give the same picture.
            cropDisplayDatas.Add(new CropDisplayData()
            {
                Id = "crop_display:mushroom_chanterelle_1",
                Stages = new CropDisplayStage[]
                {
                    new CropDisplayStage { Sprite = fungiSheet,
                        Animation = new FrameAnimation(1, new int[] { 4 }, true) },
                    new CropDisplayStage { Sprite = fungiSheet,
                        Animation = new FrameAnimation(1, new int[] { 4 }, true) },
                }
            });

            // This entry has a single stage reading cell 5 of fungiSheet, the highest mushroom
            // index, with first argument 1. Only index 0 is valid for its Stages array.
            cropDisplayDatas.Add(new CropDisplayData()
            {
                Id = "crop_display:mushroom_chanterelle_2",
                Stages = new CropDisplayStage[]
                {
                    new CropDisplayStage { Sprite = fungiSheet,
                        Animation = new FrameAnimation(1, new int[] { 5 }, true) },
                }
            });

            // All six ember orchid stages use 1.5f as the first argument and explicitly set
            // Horizontal = false. They show frames 0 to 5 in order.
            cropDisplayDatas.Add(new CropDisplayData()
            {
                Id = "crop_display:ember_orchid",
                Stages = new CropDisplayStage[]
                {
                    new CropDisplayStage { Sprite = emberOrchidSheet,
                        Animation = new FrameAnimation(1.5f, new int[] { 0 }, true), Horizontal = false },
                    new CropDisplayStage { Sprite = emberOrchidSheet,
                        Animation = new FrameAnimation(1.5f, new int[] { 1}, true), Horizontal = false },
                    new CropDisplayStage { Sprite = emberOrchidSheet,
                        Animation = new FrameAnimation(1.5f, new int[] { 2}, true), Horizontal = false },
                    new CropDisplayStage { Sprite = emberOrchidSheet,
                        Animation = new FrameAnimation(1.5f, new int[] { 3}, true), Horizontal = false },
                    new CropDisplayStage { Sprite = emberOrchidSheet,
                        Animation = new FrameAnimation(1.5f, new int[] { 4}, true), Horizontal = false },
                    new CropDisplayStage { Sprite = emberOrchidSheet,
                        Animation = new FrameAnimation(1.5f, new int[] { 5}, true), Horizontal = false }

                }
            });

            // The first two olive stages are drawn flat and pushed -8 on Z. From stage 2 onward no
            // offset is set, so those stages rely on whatever default Offset3D the stage type has.
            cropDisplayDatas.Add(new CropDisplayData()
            {
                Id = "crop_display:olive",
                Stages = new CropDisplayStage[]
                {
                    new CropDisplayStage { Sprite = oliveSheet,
                        Animation = new FrameAnimation(1, new int[] { 0 }, true), Horizontal = true, Offset3D = new Vector3(0, 0, -8) },
                    new CropDisplayStage { Sprite = oliveSheet,
                        Animation = new FrameAnimation(1, new int[] { 1}, true), Horizontal = true, Offset3D = new Vector3(0, 0, -8) },
                    new CropDisplayStage { Sprite = oliveSheet,
                        Animation = new FrameAnimation(1, new int[] { 2}, true) },
                    new CropDisplayStage { Sprite = oliveSheet,
                        Animation = new FrameAnimation(1, new int[] { 3}, true) },
                    new CropDisplayStage { Sprite = oliveSheet,
                        Animation = new FrameAnimation(1, new int[] { 4}, true) },
                    new CropDisplayStage { Sprite = oliveSheet,
                        Animation = new FrameAnimation(1, new int[] { 5}, true) },
                    new CropDisplayStage { Sprite = oliveSheet,
                        Animation = new FrameAnimation(1, new int[] { 6}, true) },
                    new CropDisplayStage { Sprite = oliveSheet,
                        Animation = new FrameAnimation(1, new int[] { 7}, true) }
                }
            });

            // For grape, only stage 0 is flat with a Z offset of -8. The remaining seven stages
            // show frames 1 to 7 with no offset and no orientation set.
            cropDisplayDatas.Add(new CropDisplayData()
            {
                Id = "crop_display:grape",
                Stages = new CropDisplayStage[]
                {
                
                    new CropDisplayStage { Sprite = grapevineSheet,
                        Animation = new FrameAnimation(1, new int[] { 0 }, true), Horizontal = true, Offset3D = new Vector3(0, 0, -8) },
                    new CropDisplayStage { Sprite = grapevineSheet,
                        Animation = new FrameAnimation(1, new int[] { 1}, true)},
                    new CropDisplayStage { Sprite = grapevineSheet,
                        Animation = new FrameAnimation(1, new int[] { 2}, true) },
                    new CropDisplayStage { Sprite = grapevineSheet,
                        Animation = new FrameAnimation(1, new int[] { 3}, true) },
                    new CropDisplayStage { Sprite = grapevineSheet,
                        Animation = new FrameAnimation(1, new int[] { 4}, true) },
                    new CropDisplayStage { Sprite = grapevineSheet,
                        Animation = new FrameAnimation(1, new int[] { 5}, true) },
                    new CropDisplayStage { Sprite = grapevineSheet,
                        Animation = new FrameAnimation(1, new int[] { 6}, true) },
                    new CropDisplayStage { Sprite = grapevineSheet,
                        Animation = new FrameAnimation(1, new int[] { 7}, true) }
                }
            });

            // Bay leaf stage 0 is flat at Z -8. Stages 1 to 5 stand upright at a Y offset of -1.
            cropDisplayDatas.Add(new CropDisplayData()
            {
                Id = "crop_display:bay_leaf",
                Stages = new CropDisplayStage[]
                {
                    new CropDisplayStage { Sprite = bayLeafSheet,
                        Animation = new FrameAnimation(1, new int[] { 0 }, true), Horizontal = true, Offset3D = new Vector3(0, 0, -8) },
                    new CropDisplayStage { Sprite = bayLeafSheet,
                        Animation = new FrameAnimation(5, new int[] { 1}, true), Offset3D = new Vector3(0, -1, 0) },
                    new CropDisplayStage { Sprite = bayLeafSheet,
                        Animation = new FrameAnimation(4, new int[] { 2}, true), Offset3D = new Vector3(0, -1, 0) },
                    new CropDisplayStage { Sprite = bayLeafSheet,
                        Animation = new FrameAnimation(3, new int[] { 3}, true), Offset3D = new Vector3(0, -1, 0) },
                    new CropDisplayStage { Sprite = bayLeafSheet,
                        Animation = new FrameAnimation(3, new int[] { 4}, true), Offset3D = new Vector3(0, -1, 0) },
                    new CropDisplayStage { Sprite = bayLeafSheet,
                        Animation = new FrameAnimation(3, new int[] { 5}, true), Offset3D = new Vector3(0, -1, 0) }
                }
            });

            // Mint stage 0 shows frame 1, the same frame stage 1 shows, but drawn flat at Z -8.
            // Frame 0 of mintSheet is never used here.
            cropDisplayDatas.Add(new CropDisplayData()
            {
                Id = "crop_display:mint",
                Stages = new CropDisplayStage[]
                {
                    new CropDisplayStage { Sprite = mintSheet,
                        Animation = new FrameAnimation(1, new int[] { 1 }, true), Horizontal = true, Offset3D = new Vector3(0, 0, -8) },
                    new CropDisplayStage { Sprite = mintSheet,
                        Animation = new FrameAnimation(5, new int[] { 1}, true), Horizontal = false, Offset3D = new Vector3(0, -1, 0) },
                    new CropDisplayStage { Sprite = mintSheet,
                        Animation = new FrameAnimation(5, new int[] { 2}, true), Horizontal = false, Offset3D = new Vector3(0, -1, 0) },
                    new CropDisplayStage { Sprite = mintSheet,
                        Animation = new FrameAnimation(4, new int[] { 3}, true), Horizontal = false, Offset3D = new Vector3(0, -1, 0) },
                    new CropDisplayStage { Sprite = mintSheet,
                        Animation = new FrameAnimation(3, new int[] { 4}, true), Horizontal = false, Offset3D = new Vector3(0, -1, 0) },
                    new CropDisplayStage { Sprite = mintSheet,
                        Animation = new FrameAnimation(3, new int[] { 5}, true), Horizontal = false, Offset3D = new Vector3(0, -1, 0) }
                }
            });

            // In the four tree entries (plain, apple, apricot and pine), the last two stages are
            // identical. Both show frame 3 with the same offset, so the final stage has no look of
            // its own. Across the stages the Z offset rises toward 0, going -6, -5, -4, -2 for the
            // plain, apple and apricot trees.
            cropDisplayDatas.Add(new CropDisplayData()
            {
                Id = "crop_display:tree",
                Stages = new CropDisplayStage[]
                {
                    new CropDisplayStage { Sprite = treeSheet,
                        Animation = new FrameAnimation(5, new int[] { 0 }, true), Horizontal = false, Offset3D = new Vector3(0, -1, -6) },
                    new CropDisplayStage { Sprite = treeSheet,
                        Animation = new FrameAnimation(5, new int[] { 1}, true), Horizontal = false, Offset3D = new Vector3(0, -1, -5) },
                    new CropDisplayStage { Sprite = treeSheet,
                        Animation = new FrameAnimation(4, new int[] { 2}, true), Horizontal = false, Offset3D = new Vector3(0, -1, -4) },
                    new CropDisplayStage { Sprite = treeSheet,
                        Animation = new FrameAnimation(3, new int[] { 3}, true), Horizontal = false, Offset3D = new Vector3(0, -1, -2) },
                    new CropDisplayStage { Sprite = treeSheet,
                        Animation = new FrameAnimation(3, new int[] { 3}, true), Horizontal = false, Offset3D = new Vector3(0, -1, -2) }
                }
            });

            // The apple tree entry copies the plain tree's stage values number for number: first
            // arguments 5, 5, 4, 3, 3, frames 0, 1, 2, 3, 3, and Z offsets −6, −5, −4, −2, −2 at Y
            // −1. Only the sheet differs. An edit to one tree's offsets does not carry over to the
            // other; each entry holds its own Vector3 values.
            cropDisplayDatas.Add(new CropDisplayData()
            {
                Id = "crop_display:tree:apple",
                Stages = new CropDisplayStage[]
                {
                    new CropDisplayStage { Sprite = appleTreeSheet,
                        Animation = new FrameAnimation(5, new int[] { 0 }, true), Horizontal = false, Offset3D = new Vector3(0, -1, -6) },
                    new CropDisplayStage { Sprite = appleTreeSheet,
                        Animation = new FrameAnimation(5, new int[] { 1}, true), Horizontal = false, Offset3D = new Vector3(0, -1, -5) },
                    new CropDisplayStage { Sprite = appleTreeSheet,
                        Animation = new FrameAnimation(4, new int[] { 2}, true), Horizontal = false, Offset3D = new Vector3(0, -1, -4) },
                    new CropDisplayStage { Sprite = appleTreeSheet,
                        Animation = new FrameAnimation(3, new int[] { 3}, true), Horizontal = false, Offset3D = new Vector3(0, -1, -2) },
                    new CropDisplayStage { Sprite = appleTreeSheet,
                        Animation = new FrameAnimation(3, new int[] { 3}, true), Horizontal = false, Offset3D = new Vector3(0, -1, -2) }
                }
            });

            // The apricot tree also copies the plain tree's values stage for stage; only the
            // sheet, with its 64x64 cells, differs. For example, its stage 2 reads cell 2 at (0,
            // −1, −4), exactly like the plain and apple trees' stage 2.
            cropDisplayDatas.Add(new CropDisplayData()
            {
                Id = "crop_display:tree:apricot",
                Stages = new CropDisplayStage[]
                {
                    new CropDisplayStage { Sprite = apricotTreeSheet,
                        Animation = new FrameAnimation(5, new int[] { 0 }, true), Horizontal = false, Offset3D = new Vector3(0, -1, -6) },
                    new CropDisplayStage { Sprite = apricotTreeSheet,
                        Animation = new FrameAnimation(5, new int[] { 1}, true), Horizontal = false, Offset3D = new Vector3(0, -1, -5) },
                    new CropDisplayStage { Sprite = apricotTreeSheet,
                        Animation = new FrameAnimation(4, new int[] { 2}, true), Horizontal = false, Offset3D = new Vector3(0, -1, -4) },
                    new CropDisplayStage { Sprite = apricotTreeSheet,
                        Animation = new FrameAnimation(3, new int[] { 3}, true), Horizontal = false, Offset3D = new Vector3(0, -1, -2) },
                    new CropDisplayStage { Sprite = apricotTreeSheet,
                        Animation = new FrameAnimation(3, new int[] { 3}, true), Horizontal = false, Offset3D = new Vector3(0, -1, -2) }
                }
            });

            // The palm is the only entry that sets DisableRandomSpriteFlip. Its stages start at
            // frame 6 of the palm sheet rather than 0. The last two stages both show frame 10 with
            // the same offset.
            cropDisplayDatas.Add(new CropDisplayData
            {
                Id = "crop_display:tree:palm",
                DisableRandomSpriteFlip = true,
                Stages = new CropDisplayStage[]
                {
                    new CropDisplayStage { Sprite = palmTreeSheet,
                        Animation = new FrameAnimation(5, new int[] { 6 }, true), Horizontal = false, Offset3D = new Vector3(0, -10, -6) },
                    new CropDisplayStage { Sprite = palmTreeSheet,
                        Animation = new FrameAnimation(5, new int[] { 7}, true), Horizontal = false, Offset3D = new Vector3(0, -10, -5) },
                    new CropDisplayStage { Sprite = palmTreeSheet,
                        Animation = new FrameAnimation(4, new int[] { 8}, true), Horizontal = false, Offset3D = new Vector3(0, -9, -3) },
                    new CropDisplayStage { Sprite = palmTreeSheet,
                        Animation = new FrameAnimation(3, new int[] { 9}, true), Horizontal = false, Offset3D = new Vector3(0, -6, -2) },
                    new CropDisplayStage { Sprite = palmTreeSheet,
                        Animation = new FrameAnimation(3, new int[] { 10}, true), Horizontal = false, Offset3D = new Vector3(0, -6, -1) },
                    new CropDisplayStage { Sprite = palmTreeSheet,
                        Animation = new FrameAnimation(3, new int[] { 10}, true), Horizontal = false, Offset3D = new Vector3(0, -6, -1) }
                }
            });

            // The pine keeps Y at −5 in every stage, and Z is −5 only in stage 0, then −4 from
            // stage 1 on. So stages 1, 2 and 3 differ only by frame (1, 2, 3), and stages 3 and 4
            // do not differ at all. Its first arguments follow the other trees' run 5, 5, 4, 3, 3.
            cropDisplayDatas.Add(new CropDisplayData()
            {
                Id = "crop_display:tree:pine",
                Stages = new CropDisplayStage[]
                {
                    new CropDisplayStage { Sprite = pineTreeSheet,
                        Animation = new FrameAnimation(5, new int[] { 0 }, true), Horizontal = false, Offset3D = new Vector3(0, -5, -5) },
                    new CropDisplayStage { Sprite = pineTreeSheet,
                        Animation = new FrameAnimation(5, new int[] { 1}, true), Horizontal = false, Offset3D = new Vector3(0, -5, -4) },
                    new CropDisplayStage { Sprite = pineTreeSheet,
                        Animation = new FrameAnimation(4, new int[] { 2}, true), Horizontal = false, Offset3D = new Vector3(0, -5, -4) },
                    new CropDisplayStage { Sprite = pineTreeSheet,
                        Animation = new FrameAnimation(3, new int[] { 3}, true), Horizontal = false, Offset3D = new Vector3(0, -5, -4) },
                    new CropDisplayStage { Sprite = pineTreeSheet,
                        Animation = new FrameAnimation(3, new int[] { 3}, true), Horizontal = false, Offset3D = new Vector3(0, -5, -4) }
                }
            });

            // Aloe keeps Z at 0 and moves only Y, from -8 in early stages to -2 in late ones.
            cropDisplayDatas.Add(new CropDisplayData()
            {
                Id = "crop_display:aloe_vera",
                Offset3D = new Vector3(0, 0, 0),
                Stages = new CropDisplayStage[]
                {
                    new CropDisplayStage { Sprite = aloeVeraSheet,
                        Animation = new FrameAnimation(5, new int[] {0}, true), Horizontal = false, Offset3D = new Vector3(0, -8, 0) },
                    new CropDisplayStage { Sprite = aloeVeraSheet,
                        Animation = new FrameAnimation(5, new int[] {1}, true), Horizontal = false, Offset3D = new Vector3(0, -8, 0) },
                    new CropDisplayStage { Sprite = aloeVeraSheet,
                        Animation = new FrameAnimation(4, new int[] {2}, true), Horizontal = false, Offset3D = new Vector3(0, -6, 0) },
                    new CropDisplayStage { Sprite = aloeVeraSheet,
                        Animation = new FrameAnimation(3, new int[] {3}, true), Horizontal = false, Offset3D = new Vector3(0, -2, 0) },
                    new CropDisplayStage { Sprite = aloeVeraSheet,
                        Animation = new FrameAnimation(3, new int[] {4}, true), Horizontal = false, Offset3D = new Vector3(0, -2, 0) }
                }
            });

            // Redcurrant and whitecurrant share berryBushSheet. Redcurrant uses frames 0 to 6 and
            // whitecurrant uses frames 6 to 11, so frame 6 is the last redcurrant stage and also
            // the first whitecurrant stage. Redcurrant has seven stages and whitecurrant has six.
            cropDisplayDatas.Add(new CropDisplayData()
            {
                Id = "crop_display:berry:redcurrant",
                Offset3D = new Vector3(0, 0, 0),
                Stages = new CropDisplayStage[]
                {
                    new CropDisplayStage { Sprite = berryBushSheet,
                        Animation = new FrameAnimation(5, new int[] { 0 }, true), Horizontal = false, Offset3D = new Vector3(0, 0, 0) },
                    new CropDisplayStage { Sprite = berryBushSheet,
                        Animation = new FrameAnimation(5, new int[] { 1}, true), Horizontal = false, Offset3D = new Vector3(0, 0, 0) },
                    new CropDisplayStage { Sprite = berryBushSheet,
                        Animation = new FrameAnimation(4, new int[] { 2}, true), Horizontal = false, Offset3D = new Vector3(0, 0, 0) },
                    new CropDisplayStage { Sprite = berryBushSheet,
                        Animation = new FrameAnimation(3, new int[] { 3}, true), Horizontal = false, Offset3D = new Vector3(0, 0, 0) },
                    new CropDisplayStage { Sprite = berryBushSheet,
                        Animation = new FrameAnimation(3, new int[] { 4}, true), Horizontal = false, Offset3D = new Vector3(0, 0, 0) },
                    new CropDisplayStage { Sprite = berryBushSheet,
                        Animation = new FrameAnimation(3, new int[] { 5}, true), Horizontal = false, Offset3D = new Vector3(0, 0, 0) },
                    new CropDisplayStage { Sprite = berryBushSheet,
                        Animation = new FrameAnimation(3, new int[] { 6}, true), Horizontal = false, Offset3D = new Vector3(0, 0, 0) }
                }
            });

            // Whitecurrant stage k reads cell k + 6 of berryBushSheet. For example, stage 0 reads
            // cell 6, which is also redcurrant's last stage, and stage 5 reads cell 11. Its first
            // arguments run 5, 5, 4, 3, 3, 3, the same as redcurrant's first six stages, and every
            // stage and the entry itself set a zero Offset3D.
            cropDisplayDatas.Add(new CropDisplayData()
            {
                Id = "crop_display:berry:whitecurrant",
                Offset3D = new Vector3(0, 0, 0),
                Stages = new CropDisplayStage[]
                {
                    new CropDisplayStage { Sprite = berryBushSheet,
                        Animation = new FrameAnimation(5, new int[] { 6 }, true), Horizontal = false, Offset3D = new Vector3(0, 0, 0) },
                    new CropDisplayStage { Sprite = berryBushSheet,
                        Animation = new FrameAnimation(5, new int[] { 7}, true), Horizontal = false, Offset3D = new Vector3(0, 0, 0) },
                    new CropDisplayStage { Sprite = berryBushSheet,
                        Animation = new FrameAnimation(4, new int[] { 8}, true), Horizontal = false, Offset3D = new Vector3(0, 0, 0) },
                    new CropDisplayStage { Sprite = berryBushSheet,
                        Animation = new FrameAnimation(3, new int[] { 9}, true), Horizontal = false, Offset3D = new Vector3(0, 0, 0) },
                    new CropDisplayStage { Sprite = berryBushSheet,
                        Animation = new FrameAnimation(3, new int[] { 10}, true), Horizontal = false, Offset3D = new Vector3(0, 0, 0) },
                    new CropDisplayStage { Sprite = berryBushSheet,
                        Animation = new FrameAnimation(3, new int[] { 11}, true), Horizontal = false, Offset3D = new Vector3(0, 0, 0) }
                }
            });

            // The blackberry frames run 0, 1, 2, 3, 4, then 6, skipping 5. A sixth stage added
            // after frame 4 would need that gap in mind.
            cropDisplayDatas.Add(new CropDisplayData()
            {
                Id = "crop_display:berry:blackberry",
                Offset3D = new Vector3(0, 0, 0),
                Stages = new CropDisplayStage[]
                {
                    new CropDisplayStage { Sprite = blackberryBushSheet,
                        Animation = new FrameAnimation(5, new int[] { 0 }, true), Horizontal = false, Offset3D = new Vector3(0, 0, 0) },
                    new CropDisplayStage { Sprite = blackberryBushSheet,
                        Animation = new FrameAnimation(5, new int[] { 1}, true), Horizontal = false, Offset3D = new Vector3(0, 0, 0) },
                    new CropDisplayStage { Sprite = blackberryBushSheet,
                        Animation = new FrameAnimation(4, new int[] { 2}, true), Horizontal = false, Offset3D = new Vector3(0, 0, 0) },
                    new CropDisplayStage { Sprite = blackberryBushSheet,
                        Animation = new FrameAnimation(3, new int[] { 3}, true), Horizontal = false, Offset3D = new Vector3(0, 0, 0) },
                    new CropDisplayStage { Sprite = blackberryBushSheet,
                        Animation = new FrameAnimation(3, new int[] { 4}, true), Horizontal = false, Offset3D = new Vector3(0, 0, 0) },
                    new CropDisplayStage { Sprite = blackberryBushSheet,
                        Animation = new FrameAnimation(3, new int[] { 6}, true), Horizontal = false, Offset3D = new Vector3(0, 0, 0) }
                }
            });

            // For flax, only stage 0 is flat at Z -8. Every upright stage sits at Z -2.
            cropDisplayDatas.Add(new CropDisplayData()
            {
                Id = "crop_display:flax",
                Offset3D = new Vector3(0, 0, 0),
                Stages = new CropDisplayStage[]
                {
                    new CropDisplayStage { Sprite = flaxSheet,
                        Animation = new FrameAnimation(5, new int[] {0}, true), Horizontal = true, Offset3D = new Vector3(0, 0,-8) },
                    new CropDisplayStage { Sprite = flaxSheet,
                        Animation = new FrameAnimation(5, new int[] {1}, true), Horizontal = false, Offset3D = new Vector3(0, 0,-2) },
                    new CropDisplayStage { Sprite = flaxSheet,
                        Animation = new FrameAnimation(4, new int[] {2}, true), Horizontal = false, Offset3D = new Vector3(0, 0,-2) },
                    new CropDisplayStage { Sprite = flaxSheet,
                        Animation = new FrameAnimation(3, new int[] {3}, true), Horizontal = false, Offset3D = new Vector3(0, 0,-2) },
                    new CropDisplayStage { Sprite = flaxSheet,
                        Animation = new FrameAnimation(3, new int[] {4}, true), Horizontal = false, Offset3D = new Vector3(0, 0,-2) },
                    new CropDisplayStage { Sprite = flaxSheet,
                        Animation = new FrameAnimation(3, new int[] {5}, true), Horizontal = false, Offset3D = new Vector3(0, 0,-2) }
                }
            });

            // Every pepper stage has an all-zero offset. The entry-level offset is also zero.
            cropDisplayDatas.Add(new CropDisplayData()
            {
                Id = "crop_display:pepper",
                Offset3D = new Vector3(0, 0, 0),
                Stages = new CropDisplayStage[]
                {
                    new CropDisplayStage { Sprite = pepperSheet,
                        Animation = new FrameAnimation(5, new int[] {0}, true), Horizontal = false, Offset3D = new Vector3(0, 0,0) },
                    new CropDisplayStage { Sprite = pepperSheet,
                        Animation = new FrameAnimation(5, new int[] {1}, true), Horizontal = false, Offset3D = new Vector3(0, 0,0) },
                    new CropDisplayStage { Sprite = pepperSheet,
                        Animation = new FrameAnimation(4, new int[] {2}, true), Horizontal = false, Offset3D = new Vector3(0, 0,0) },
                    new CropDisplayStage { Sprite = pepperSheet,
                        Animation = new FrameAnimation(3, new int[] {3}, true), Horizontal = false, Offset3D = new Vector3(0, 0,0) },
                    new CropDisplayStage { Sprite = pepperSheet,
                        Animation = new FrameAnimation(3, new int[] {4}, true), Horizontal = false, Offset3D = new Vector3(0, 0,0) },
                    new CropDisplayStage { Sprite = pepperSheet,
                        Animation = new FrameAnimation(3, new int[] {5}, true), Horizontal = false, Offset3D = new Vector3(0, 0,0) }
                }
            });

            // For coriander, stage 4 is the only stage anywhere in this method with a non-zero X
            // offset, which is 3. Its Z offset climbs from -8 to -2 across the stages.
            cropDisplayDatas.Add(new CropDisplayData()
            {
                Id = "crop_display:coriander",
                Offset3D = new Vector3(0, 0, 0),
                Stages = new CropDisplayStage[]
                {
                    new CropDisplayStage { Sprite = coriandrSheet,
                        Animation = new FrameAnimation(5, new int[] {0}, true), Horizontal = true, Offset3D = new Vector3(0, 0,-8) },
                    new CropDisplayStage { Sprite = coriandrSheet,
                        Animation = new FrameAnimation(5, new int[] {1}, true), Horizontal = false, Offset3D = new Vector3(0, -2,-6) },
                    new CropDisplayStage { Sprite = coriandrSheet,
                        Animation = new FrameAnimation(4, new int[] {2}, true), Horizontal = false, Offset3D = new Vector3(0, -2,-5) },
                    new CropDisplayStage { Sprite = coriandrSheet,
                        Animation = new FrameAnimation(3, new int[] {3}, true), Horizontal = false, Offset3D = new Vector3(0, -2,-4) },
                    new CropDisplayStage { Sprite = coriandrSheet,
                        Animation = new FrameAnimation(3, new int[] {4}, true), Horizontal = false, Offset3D = new Vector3(3, -1,-3) },
                    new CropDisplayStage { Sprite = coriandrSheet,
                        Animation = new FrameAnimation(3, new int[] {5}, true), Horizontal = false, Offset3D = new Vector3(0, 0,-2) }
                }
            });



            // The caller receives the list in the order the entries were added.
            return cropDisplayDatas;
        }
    }
}
