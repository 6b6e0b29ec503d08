/*
 * Builds the client's table of icon definitions. Each one is an IconData with a string Id and a
 * map from IconFlag combinations to a concrete Icon, which is a sprite sheet plus, in most
 * entries, a frame index. SetupIcons creates one list and hands it in turn to eighteen category
 * setup methods of the Icons.ClientDataSetup class, which append their own entries. It then
 * appends a fixed set of entries built inline: face images, citizen portraits, three-frame menu
 * buttons and arrows, and two logos. The filled list is returned to the caller. The method keeps
 * no state of its own, and every sprite sheet it loads into a local is used only by the inline
 * entries.
 */
namespace Calratec.Data;

using DorleZa.Shared.Graphics;
using Data.Icons;
using Microsoft.Xna.Framework;
using static DorleZa.Shared.Content;

using System.Collections.Generic;

public partial class ClientDataSetup
{
    /// <summary>
    /// Returns a new list on every call, so each call reloads the sheets and rebuilds every entry.
    /// The list order is the order of the Add calls: delegated categories first, inline entries
    /// last. Nothing here checks whether an Id is added twice, whether by two category methods or
    /// by a category method and an inline entry. Any such clash reaches whatever consumes the list.
    /// </summary>
    static List<IconData> SetupIcons()
    {
        // The single list shared by all the category methods. Each one receives the same list
        // object and appends to it, so after the calls its contents are their additions
        // concatenated in call order.
        var icons = new List<IconData>();

        // These four shared sheets are loaded up front because several inline entries below index
        // into them by frame number. The two numbers passed with each path give the sheet's frame
        // size: 18 by 18 for the citizen strip, the smaller logo sheet and the shovel sheet, and
        // 24 by 24 for the larger logo sheet.
        var citizensSS = SpriteSheet("media/interface/citizens_sheet_white", 18, 18);
        // Used only by the two logo entries, for their Default frames.
        var logos = SpriteSheet("media/interface/icons/logos", 18, 18);
        // Paired with the sheet above. Both logo entries take their Default frame from the
        // 18-pixel sheet and their Huge frame from this one at the same index, so frame order has
        // to match between the two image files.
        var logos24 = SpriteSheet("media/interface/icons/logos_24x24", 24, 24);
        // Only frame 1 of this sheet is used, by every variation of the shovel entry.
        var shovels = SpriteSheet("media/interface/icons/shovels", 18, 18);

        // Individual icon setup functions
        Icons.ClientDataSetup.SetupAlchemyIcons(icons);
        // The category methods receive only the list, not the local sheets above, so they load
        // whatever textures they need themselves. Reordering these calls only changes the order of
        // entries in the returned list. That matters only if a consumer resolves duplicate Ids by
        // position.
        Icons.ClientDataSetup.SetupBuildingsIcons(icons);
        Icons.ClientDataSetup.SetupCookingIcons(icons);
        Icons.ClientDataSetup.SetupFantasyIcons(icons);
        Icons.ClientDataSetup.SetupFarmingIcons(icons);
        Icons.ClientDataSetup.SetupFishingIcons(icons);
        Icons.ClientDataSetup.SetupFurnitureIcons(icons);
        Icons.ClientDataSetup.SetupGeneralIcons(icons);
        Icons.ClientDataSetup.SetupGodIcons(icons);
        Icons.ClientDataSetup.SetupNewStatsIcons(icons);
        Icons.ClientDataSetup.SetupStatsAndSkillsIcons(icons);
        Icons.ClientDataSetup.SetupSurvivalAlchemyIcons(icons);
        Icons.ClientDataSetup.SetupSystemIcons(icons);
        Icons.ClientDataSetup.SetupUiIcons(icons);
        Icons.ClientDataSetup.SetupUiPartsIcons(icons);
        Icons.ClientDataSetup.SetupSkillIcons(icons);
        Icons.ClientDataSetup.SetupBiomesIcons(icons);
        // After the last category method, the rest of the method appends entries directly. The
        // shovel entry just below maps Default, Locked, Huge and Locked combined with Raw all to
        // frame 1 of the shovel sheet, so every flag set it defines draws the same 18-pixel image.
        Icons.ClientDataSetup.SetupMiscIcons(icons);

        // Manually build icons for now.
        icons.Add(new IconData
        {
            Id = "shovel",
            Variations = new Dictionary<IconFlag, Icon>() {
                {IconFlag.Default, new(shovels, 1)},
                {IconFlag.Locked, new(shovels, 1)},
                {IconFlag.Huge, new (shovels, 1)},
                {IconFlag.Locked | IconFlag.Raw, new (shovels, 1)}
            }
        });

        // The face entries use the object-initializer form of Icon, setting only SpriteSheet. They
        // also load each face image without frame dimensions, unlike the sheet-plus-index form
        // used elsewhere. The size flag alone picks the file: no size flag gives sam16, Huge gives
        // sam24, Quarter gives sam32 and Raw gives sam96. Hidden, Dim and Locked, alone or
        // combined, do not change that choice. For example, Dim | Hidden | Huge resolves to sam24,
        // the same as plain Huge. Keys must be distinct within one initializer, because
        // Dictionary.Add throws ArgumentException on a repeated key.
        icons.Add(new IconData
        {
            Id = "sam",
            Variations = new Dictionary<IconFlag, Icon>() {
                {IconFlag.Default, new Icon{SpriteSheet=SpriteSheet("media/faces/placeholder/sam16")}},
                {IconFlag.Huge, new Icon{SpriteSheet=SpriteSheet("media/faces/placeholder/sam24")}},
                {IconFlag.Quarter, new Icon{SpriteSheet=SpriteSheet("media/faces/placeholder/sam32")}},
                {IconFlag.Raw, new Icon{SpriteSheet=SpriteSheet("media/faces/placeholder/sam96")}},
                {IconFlag.Hidden, new Icon{SpriteSheet=SpriteSheet("media/faces/placeholder/sam16")}},
                {IconFlag.Dim, new Icon{SpriteSheet=SpriteSheet("media/faces/placeholder/sam16")}},
                {IconFlag.Locked, new Icon{SpriteSheet=SpriteSheet("media/faces/placeholder/sam16")}},
                {IconFlag.Dim | IconFlag.Hidden, new Icon{SpriteSheet=SpriteSheet("media/faces/placeholder/sam16")}},
                {IconFlag.Hidden | IconFlag.Huge, new Icon{ SpriteSheet = SpriteSheet("media/faces/placeholder/sam24")}},
                {IconFlag.Dim | IconFlag.Huge, new Icon{SpriteSheet=SpriteSheet("media/faces/placeholder/sam24")} },
                {IconFlag.Locked | IconFlag.Huge, new Icon{SpriteSheet=SpriteSheet("media/faces/placeholder/sam24")}},
                {IconFlag.Dim | IconFlag.Hidden | IconFlag.Huge, new Icon{SpriteSheet=SpriteSheet("media/faces/placeholder/sam24")}},
                {IconFlag.Hidden | IconFlag.Quarter, new Icon{SpriteSheet=SpriteSheet("media/faces/placeholder/sam32")}},
                {IconFlag.Dim | IconFlag.Quarter, new Icon{SpriteSheet=SpriteSheet("media/faces/placeholder/sam32")}},
                {IconFlag.Locked | IconFlag.Quarter, new Icon{SpriteSheet=SpriteSheet("media/faces/placeholder/sam32")}},
                {IconFlag.Hidden | IconFlag.Raw, new Icon{SpriteSheet=SpriteSheet("media/faces/placeholder/sam96")}},
                {IconFlag.Dim | IconFlag.Raw, new Icon{SpriteSheet=SpriteSheet("media/faces/placeholder/sam96")}},
                {IconFlag.Locked | IconFlag.Raw, new Icon{SpriteSheet=SpriteSheet("media/faces/placeholder/sam96")}}
            }
        });

        // This face defines only the Default and Huge keys, so no other flag combination has an
        // entry for it here.
        icons.Add(new IconData
        {
            Id = "vic",
            Variations = new Dictionary<IconFlag, Icon>() {
                {IconFlag.Default, new Icon{SpriteSheet=SpriteSheet("media/faces/placeholder/vic16")}},
                {IconFlag.Huge, new Icon{SpriteSheet=SpriteSheet("media/faces/placeholder/vic24")}}
            }
        });

        // Citizen icons
        icons.Add(new IconData
        {
            Id = "citizen_blacksmith",
            Variations = new Dictionary<IconFlag, Icon>() {
                {IconFlag.Locked, new(citizensSS, 0)},
                {IconFlag.Raw, new(SpriteSheet("media/faces/blacksmith", 96, 96), 0)}
            }
        });

        // Each of the first three citizen entries gets its Locked image from the shared 18-pixel
        // citizen strip. The frames are 0, 1 and 2, in the order blacksmith, lumberjack,
        // carpenter. Its Raw image is frame 0 of a dedicated 96 by 96 portrait. No citizen entry
        // registers a Default key.
        icons.Add(new IconData
        {
            Id = "citizen_lumberjack",
            Variations = new Dictionary<IconFlag, Icon>() {
                {IconFlag.Locked, new(citizensSS, 1)},
                {IconFlag.Raw, new(SpriteSheet("media/faces/lumberjack", 96, 96), 0)}
            }
        });

        // Frame 2 of the citizen strip, the last strip frame these entries use. A further trade
        // taking a strip frame would use index 3 onward.
        icons.Add(new IconData
        {
            Id = "citizen_carpenter",
            Variations = new Dictionary<IconFlag, Icon>() {
                {IconFlag.Locked, new(citizensSS, 2)},
                {IconFlag.Raw, new(SpriteSheet("media/faces/carpenter", 96, 96), 0)}
            }
        });

        // From here on, the citizen entries carry only a Raw portrait: frame 0 of a 96 by 96 sheet
        // named after the trade. They have no Locked frame from the shared strip.
        icons.Add(new IconData
        {
            Id = "citizen_baker",
            Variations = new Dictionary<IconFlag, Icon>() {
                {IconFlag.Raw, new(SpriteSheet("media/faces/baker", 96, 96), 0)}
            }
        });

        // Same single-Raw shape as the baker entry; only the portrait path differs.
        icons.Add(new IconData
        {
            Id = "citizen_farmer",
            Variations = new Dictionary<IconFlag, Icon>() {
                {IconFlag.Raw, new(SpriteSheet("media/faces/farmer", 96, 96), 0)}
            }
        });

        icons.Add(new IconData
        {
            Id = "citizen_potter",
            Variations = new Dictionary<IconFlag, Icon>() {
                {IconFlag.Raw, new(SpriteSheet("media/faces/potter", 96, 96), 0)}
            }
        });

        icons.Add(new IconData
        {
            Id = "citizen_courier",
            Variations = new Dictionary<IconFlag, Icon>() {
                {IconFlag.Raw, new(SpriteSheet("media/faces/courier", 96, 96), 0)}
            }
        });

        icons.Add(new IconData
        {
            Id = "citizen_leatherworker",
            Variations = new Dictionary<IconFlag, Icon>() {
                {IconFlag.Raw, new(SpriteSheet("media/faces/leatherworker", 96, 96), 0)}
            }
        });

        // Last citizen entry. Adding another trade in this shape needs only a new Id and portrait
        // path.
        icons.Add(new IconData
        {
            Id = "citizen_stonecutter",
            Variations = new Dictionary<IconFlag, Icon>() {
                {IconFlag.Raw, new(SpriteSheet("media/faces/stonecutter", 96, 96), 0)}
            }
        });

        // other
        icons.Add(new IconData
        {
            Id = "ui:yes",
            Variations = new Dictionary<IconFlag, Icon>() {
                {IconFlag.Default, new(SpriteSheet("media/interface/menu_buttons/button_checkmark_16_strip3",16,16), 0)},
                {IconFlag.Locked, new(SpriteSheet("media/interface/menu_buttons/button_checkmark_16_strip3",16,16), 1)},
                {IconFlag.Dim, new(SpriteSheet("media/interface/menu_buttons/button_checkmark_16_strip3",16,16), 2)},
                {IconFlag.Hidden, new(SpriteSheet("media/interface/menu_buttons/button_checkmark_16_strip3",16,16), 1)},
                {IconFlag.Dim | IconFlag.Hidden, new(SpriteSheet("media/interface/menu_buttons/button_checkmark_16_strip3",16,16), 2)},
                {IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_checkmark_24_strip3",24,24), 0)},
                {IconFlag.Locked | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_checkmark_24_strip3",24,24), 1)},
                {IconFlag.Dim | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_checkmark_24_strip3",24,24), 2)},
                {IconFlag.Hidden | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_checkmark_24_strip3",24,24), 1)},
                {IconFlag.Dim | IconFlag.Hidden | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_checkmark_24_strip3",24,24), 2)},

                {IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_checkmark_32_strip3",32,32), 0)},
                {IconFlag.Locked | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_checkmark_32_strip3",32,32), 1)},
                {IconFlag.Dim | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_checkmark_32_strip3",32,32), 2)},
                {IconFlag.Hidden | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_checkmark_32_strip3",32,32), 1)},
                {IconFlag.Dim | IconFlag.Hidden | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_checkmark_32_strip3",32,32), 2)}
            }
        });

        // Each menu button entry, like the checkmark above, has fifteen keys built from one rule.
        // The size flag picks the file: no size flag picks the _16_strip3 sheet at 16 by 16, Huge
        // picks the _24_ sheet at 24 by 24, and Quarter picks the _32_ sheet at 32 by 32. The
        // state picks the frame: no state gives frame 0, Locked or Hidden gives frame 1, and Dim,
        // alone or with Hidden, gives frame 2, so Dim takes precedence. For example, Dim | Hidden
        // | Quarter resolves to button_x_32_strip3 at frame 2. Combinations such as Locked | Dim
        // have no key.
        icons.Add(new IconData
        {
            Id = "ui:no",
            Variations = new Dictionary<IconFlag, Icon>() {
                {IconFlag.Default, new(SpriteSheet("media/interface/menu_buttons/button_x_16_strip3", 16,16), 0)},
                {IconFlag.Locked, new(SpriteSheet("media/interface/menu_buttons/button_x_16_strip3", 16,16), 1)},
                {IconFlag.Dim, new(SpriteSheet("media/interface/menu_buttons/button_x_16_strip3", 16,16), 2)},
                {IconFlag.Hidden, new(SpriteSheet("media/interface/menu_buttons/button_x_16_strip3", 16,16), 1)},
                {IconFlag.Dim | IconFlag.Hidden, new(SpriteSheet("media/interface/menu_buttons/button_x_16_strip3", 16,16), 2)},
                {IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_x_24_strip3", 24,24), 0)},
                {IconFlag.Locked | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_x_24_strip3", 24,24), 1)},
                {IconFlag.Dim | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_x_24_strip3", 24,24), 2)},
                {IconFlag.Hidden | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_x_24_strip3", 24,24), 1)},
                {IconFlag.Dim | IconFlag.Hidden | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_x_24_strip3", 24,24), 2)},

                {IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_x_32_strip3", 32,32), 0)},
                {IconFlag.Locked | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_x_32_strip3", 32,32), 1)},
                {IconFlag.Dim | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_x_32_strip3", 32,32), 2)},
                {IconFlag.Hidden | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_x_32_strip3", 32,32), 1)},
                {IconFlag.Dim | IconFlag.Hidden | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_x_32_strip3", 32,32), 2)}
            }
        });

        // The stat buttons follow the same fifteen-key layout as the yes and no buttons; only the
        // file stem changes. Each key names its own sheet path. When renaming a stem, change it in
        // all fifteen keys, or one flag combination will keep drawing the old file.
        icons.Add(new IconData
        {
            Id = "ui:stat_down",
            Variations = new Dictionary<IconFlag, Icon>() {
                {IconFlag.Default, new(SpriteSheet("media/interface/menu_buttons/button_stat_down_red_16_strip3", 16,16), 0)},
                {IconFlag.Locked, new(SpriteSheet("media/interface/menu_buttons/button_stat_down_red_16_strip3", 16,16), 1)},
                {IconFlag.Dim, new(SpriteSheet("media/interface/menu_buttons/button_stat_down_red_16_strip3", 16,16), 2)},
                {IconFlag.Hidden, new(SpriteSheet("media/interface/menu_buttons/button_stat_down_red_16_strip3", 16,16), 1)},
                {IconFlag.Dim | IconFlag.Hidden, new(SpriteSheet("media/interface/menu_buttons/button_stat_down_red_16_strip3", 16,16), 2)},
                {IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_stat_down_red_24_strip3", 24,24), 0)},
                {IconFlag.Locked | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_stat_down_red_24_strip3", 24,24), 1)},
                {IconFlag.Dim | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_stat_down_red_24_strip3", 24,24), 2)},
                {IconFlag.Hidden | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_stat_down_red_24_strip3", 24,24), 1)},
                {IconFlag.Dim | IconFlag.Hidden | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_stat_down_red_24_strip3", 24,24), 2)},

                {IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_stat_down_red_32_strip3", 32,32), 0)},
                {IconFlag.Locked | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_stat_down_red_32_strip3", 32,32), 1)},
                {IconFlag.Dim | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_stat_down_red_32_strip3", 32,32), 2)},
                {IconFlag.Hidden | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_stat_down_red_32_strip3", 32,32), 1)},
                {IconFlag.Dim | IconFlag.Hidden | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_stat_down_red_32_strip3", 32,32), 2)}
            }
        });

        // The green counterpart of the stat-down entry, keyed the same way. For example, Locked |
        // Huge resolves to button_stat_up_green_24_strip3 at frame 1.
        icons.Add(new IconData
        {
            Id = "ui:stat_up",
            Variations = new Dictionary<IconFlag, Icon>() {
                {IconFlag.Default, new(SpriteSheet("media/interface/menu_buttons/button_stat_up_green_16_strip3", 16,16), 0)},
                {IconFlag.Locked, new(SpriteSheet("media/interface/menu_buttons/button_stat_up_green_16_strip3", 16,16), 1)},
                {IconFlag.Dim, new(SpriteSheet("media/interface/menu_buttons/button_stat_up_green_16_strip3", 16,16), 2)},
                {IconFlag.Hidden, new(SpriteSheet("media/interface/menu_buttons/button_stat_up_green_16_strip3", 16,16), 1)},
                {IconFlag.Dim | IconFlag.Hidden, new(SpriteSheet("media/interface/menu_buttons/button_stat_up_green_16_strip3", 16,16), 2)},
                {IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_stat_up_green_24_strip3", 24,24), 0)},
                {IconFlag.Locked | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_stat_up_green_24_strip3", 24,24), 1)},
                {IconFlag.Dim | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_stat_up_green_24_strip3", 24,24), 2)},
                {IconFlag.Hidden | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_stat_up_green_24_strip3", 24,24), 1)},
                {IconFlag.Dim | IconFlag.Hidden | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_stat_up_green_24_strip3", 24,24), 2)},

                {IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_stat_up_green_32_strip3", 32,32), 0)},
                {IconFlag.Locked | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_stat_up_green_32_strip3", 32,32), 1)},
                {IconFlag.Dim | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_stat_up_green_32_strip3", 32,32), 2)},
                {IconFlag.Hidden | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_stat_up_green_32_strip3", 32,32), 1)},
                {IconFlag.Dim | IconFlag.Hidden | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_stat_up_green_32_strip3", 32,32), 2)}
            }
        });

        // Its Locked key follows the shared rule like every other button and gives frame 1 of the
        // lock strip.
        icons.Add(new IconData
        {
            Id = "ui:lock",
            Variations = new Dictionary<IconFlag, Icon>() {
                {IconFlag.Default, new(SpriteSheet("media/interface/menu_buttons/button_lock_16_strip3", 16,16), 0)},
                {IconFlag.Locked, new(SpriteSheet("media/interface/menu_buttons/button_lock_16_strip3", 16,16), 1)},
                {IconFlag.Dim, new(SpriteSheet("media/interface/menu_buttons/button_lock_16_strip3", 16,16), 2)},
                {IconFlag.Hidden, new(SpriteSheet("media/interface/menu_buttons/button_lock_16_strip3", 16,16), 1)},
                {IconFlag.Dim | IconFlag.Hidden, new(SpriteSheet("media/interface/menu_buttons/button_lock_16_strip3", 16,16), 2)},
                {IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_lock_24_strip3", 24,24), 0)},
                {IconFlag.Locked | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_lock_24_strip3", 24,24), 1)},
                {IconFlag.Dim | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_lock_24_strip3", 24,24), 2)},
                {IconFlag.Hidden | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_lock_24_strip3", 24,24), 1)},
                {IconFlag.Dim | IconFlag.Hidden | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_lock_24_strip3", 24,24), 2)},

                {IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_lock_32_strip3", 32,32), 0)},
                {IconFlag.Locked | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_lock_32_strip3", 32,32), 1)},
                {IconFlag.Dim | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_lock_32_strip3", 32,32), 2)},
                {IconFlag.Hidden | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_lock_32_strip3", 32,32), 1)},
                {IconFlag.Dim | IconFlag.Hidden | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_lock_32_strip3", 32,32), 2)}
            }
        });

        // The four arrow entries repeat the button layout with arrow stems. The direction appears
        // only in the Id suffix and the file stem, so each direction loads its own set of image
        // files.
        icons.Add(new IconData
        {
            Id = "arrow:down",
            Variations = new Dictionary<IconFlag, Icon>() {
                {IconFlag.Default, new(SpriteSheet("media/interface/menu_buttons/button_arrow_down_16_strip3", 16,16), 0)},
                {IconFlag.Locked, new(SpriteSheet("media/interface/menu_buttons/button_arrow_down_16_strip3", 16,16), 1)},
                {IconFlag.Dim, new(SpriteSheet("media/interface/menu_buttons/button_arrow_down_16_strip3", 16,16), 2)},
                {IconFlag.Hidden, new(SpriteSheet("media/interface/menu_buttons/button_arrow_down_16_strip3", 16,16), 1)},
                {IconFlag.Dim | IconFlag.Hidden, new(SpriteSheet("media/interface/menu_buttons/button_arrow_down_16_strip3", 16,16), 2)},
                {IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_arrow_down_24_strip3", 24,24), 0)},
                {IconFlag.Locked | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_arrow_down_24_strip3", 24,24), 1)},
                {IconFlag.Dim | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_arrow_down_24_strip3", 24,24), 2)},
                {IconFlag.Hidden | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_arrow_down_24_strip3", 24,24), 1)},
                {IconFlag.Dim | IconFlag.Hidden | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_arrow_down_24_strip3", 24,24), 2)},

                {IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_arrow_down_32_strip3", 32,32), 0)},
                {IconFlag.Locked | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_arrow_down_32_strip3", 32,32), 1)},
                {IconFlag.Dim | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_arrow_down_32_strip3", 32,32), 2)},
                {IconFlag.Hidden | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_arrow_down_32_strip3", 32,32), 1)},
                {IconFlag.Dim | IconFlag.Hidden | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_arrow_down_32_strip3", 32,32), 2)}
            }
        });

        // Same keys and frame rule as the down arrow; for example, Hidden gives frame 1 of
        // button_arrow_up_16_strip3.
        icons.Add(new IconData
        {
            Id = "arrow:up",
            Variations = new Dictionary<IconFlag, Icon>() {
                {IconFlag.Default, new(SpriteSheet("media/interface/menu_buttons/button_arrow_up_16_strip3", 16,16), 0)},
                {IconFlag.Locked, new(SpriteSheet("media/interface/menu_buttons/button_arrow_up_16_strip3", 16,16), 1)},
                {IconFlag.Dim, new(SpriteSheet("media/interface/menu_buttons/button_arrow_up_16_strip3", 16,16), 2)},
                {IconFlag.Hidden, new(SpriteSheet("media/interface/menu_buttons/button_arrow_up_16_strip3", 16,16), 1)},
                {IconFlag.Dim | IconFlag.Hidden, new(SpriteSheet("media/interface/menu_buttons/button_arrow_up_16_strip3", 16,16), 2)},
                {IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_arrow_up_24_strip3", 24,24), 0)},
                {IconFlag.Locked | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_arrow_up_24_strip3", 24,24), 1)},
                {IconFlag.Dim | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_arrow_up_24_strip3", 24,24), 2)},
                {IconFlag.Hidden | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_arrow_up_24_strip3", 24,24), 1)},
                {IconFlag.Dim | IconFlag.Hidden | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_arrow_up_24_strip3", 24,24), 2)},

                {IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_arrow_up_32_strip3", 32,32), 0)},
                {IconFlag.Locked | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_arrow_up_32_strip3", 32,32), 1)},
                {IconFlag.Dim | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_arrow_up_32_strip3", 32,32), 2)},
                {IconFlag.Hidden | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_arrow_up_32_strip3", 32,32), 1)},
                {IconFlag.Dim | IconFlag.Hidden | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_arrow_up_32_strip3", 32,32), 2)}
            }
        });

        // Same layout again; Dim | Huge gives frame 2 of button_arrow_right_24_strip3.
        icons.Add(new IconData
        {
            Id = "arrow:right",
            Variations = new Dictionary<IconFlag, Icon>() {
                {IconFlag.Default, new(SpriteSheet("media/interface/menu_buttons/button_arrow_right_16_strip3", 16,16), 0)},
                {IconFlag.Locked, new(SpriteSheet("media/interface/menu_buttons/button_arrow_right_16_strip3", 16,16), 1)},
                {IconFlag.Dim, new(SpriteSheet("media/interface/menu_buttons/button_arrow_right_16_strip3", 16,16), 2)},
                {IconFlag.Hidden, new(SpriteSheet("media/interface/menu_buttons/button_arrow_right_16_strip3", 16,16), 1)},
                {IconFlag.Dim | IconFlag.Hidden, new(SpriteSheet("media/interface/menu_buttons/button_arrow_right_16_strip3", 16,16), 2)},
                {IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_arrow_right_24_strip3", 24,24), 0)},
                {IconFlag.Locked | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_arrow_right_24_strip3", 24,24), 1)},
                {IconFlag.Dim | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_arrow_right_24_strip3", 24,24), 2)},
                {IconFlag.Hidden | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_arrow_right_24_strip3", 24,24), 1)},
                {IconFlag.Dim | IconFlag.Hidden | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_arrow_right_24_strip3", 24,24), 2)},

                {IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_arrow_right_32_strip3", 32,32), 0)},
                {IconFlag.Locked | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_arrow_right_32_strip3", 32,32), 1)},
                {IconFlag.Dim | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_arrow_right_32_strip3", 32,32), 2)},
                {IconFlag.Hidden | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_arrow_right_32_strip3", 32,32), 1)},
                {IconFlag.Dim | IconFlag.Hidden | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_arrow_right_32_strip3", 32,32), 2)}
            }
        });

        // Last of the arrow entries and of the three-frame buttons. Quarter alone gives frame 0 of
        // button_arrow_left_32_strip3.
        icons.Add(new IconData
        {
            Id = "arrow:left",
            Variations = new Dictionary<IconFlag, Icon>() {
                {IconFlag.Default, new(SpriteSheet("media/interface/menu_buttons/button_arrow_left_16_strip3", 16,16), 0)},
                {IconFlag.Locked, new(SpriteSheet("media/interface/menu_buttons/button_arrow_left_16_strip3", 16,16), 1)},
                {IconFlag.Dim, new(SpriteSheet("media/interface/menu_buttons/button_arrow_left_16_strip3", 16,16), 2)},
                {IconFlag.Hidden, new(SpriteSheet("media/interface/menu_buttons/button_arrow_left_16_strip3", 16,16), 1)},
                {IconFlag.Dim | IconFlag.Hidden, new(SpriteSheet("media/interface/menu_buttons/button_arrow_left_16_strip3", 16,16), 2)},
                {IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_arrow_left_24_strip3", 24,24), 0)},
                {IconFlag.Locked | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_arrow_left_24_strip3", 24,24), 1)},
                {IconFlag.Dim | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_arrow_left_24_strip3", 24,24), 2)},
                {IconFlag.Hidden | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_arrow_left_24_strip3", 24,24), 1)},
                {IconFlag.Dim | IconFlag.Hidden | IconFlag.Huge, new(SpriteSheet("media/interface/menu_buttons/button_arrow_left_24_strip3", 24,24), 2)},

                {IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_arrow_left_32_strip3", 32,32), 0)},
                {IconFlag.Locked | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_arrow_left_32_strip3", 32,32), 1)},
                {IconFlag.Dim | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_arrow_left_32_strip3", 32,32), 2)},
                {IconFlag.Hidden | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_arrow_left_32_strip3", 32,32), 1)},
                {IconFlag.Dim | IconFlag.Hidden | IconFlag.Quarter, new(SpriteSheet("media/interface/menu_buttons/button_arrow_left_32_strip3", 32,32), 2)}
            }
        });

        // logos
        icons.Add(new IconData
        {
            Id = "discord",
            Variations = new Dictionary<IconFlag, Icon>() {
                { IconFlag.Default, new(logos, 0) },
                { IconFlag.Huge, new(logos24, 0) },
            }
        });

        // Second logo entry: frame 1 of both logo sheets. The logo entries define only Default and
        // Huge, so Quarter and Raw have no entry for them.
        icons.Add(new IconData
        {
            Id = "qq",
            Variations = new Dictionary<IconFlag, Icon>() {
                { IconFlag.Default, new(logos, 1) },
                { IconFlag.Huge, new(logos24, 1) },
            }
        });

        // The caller receives the list as built, with no sorting or de-duplication applied here.
        return icons;
    }
}
