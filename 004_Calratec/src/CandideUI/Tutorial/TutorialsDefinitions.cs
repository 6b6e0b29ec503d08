/*
 * Builds the on-screen content for each tutorial. GetTutorial switches on a Tutorials value and
 * returns a new TutorialData that holds an ordered list of UI elements. For three tutorials it
 * also holds an Update callback that calls NewTutorialManager.FinishCurrentTutorial once a
 * condition holds. Most cases open with the same title label and separator, and they build their
 * string keys from the enum's numeric value, so the numbering and the string table must agree.
 * Three helpers wrap elements in horizontal stack panels to form side-by-side rows.
 * JournalTutorials lists a fixed, ordered subset of the tutorials.
 */
using System.Collections.Generic;
using Calratec.CandideUI.Components;
using Calratec.CandideUI.Components.Displays;
using Calratec.CalratecUI.Containers;
using Calratec.Input;
using DorleZa.Shared;
using DorleZa.Shared.Graphics;
using FontStashSharp.RichText;
using Microsoft.Xna.Framework;
using Shared.Text;

namespace Calratec.CandideUI.Tutorial;

/// <summary>
/// The class holds no instance state. Its only stored data is the JournalTutorials array;
/// everything else is built inside GetTutorial on each call, so two calls for the same tutorial
/// return separate element objects rather than shared ones.
/// </summary>
public static class TutorialsDefinitions
{
    /// <summary>
    /// Maps one tutorial to a freshly built TutorialData. Each element is created with new inside
    /// the case, so a caller can attach the returned elements to its own UI without sharing them
    /// with an earlier result. The method never returns null: a value with no matching case reaches
    /// the default branch. String keys mostly come from interpolating the enum's integer value. For
    /// a value whose integer is 5, the title key is "Tutorial_5", the body key is
    /// "Tutorial_5_Content" and follow-up labels use "Tutorial_5_Content_1" and so on.
    /// </summary>
    public static TutorialData GetTutorial(Tutorials tutorial)
    {
        // Every case ends in its own return, so no body falls through into the next. Equipment and
        // Dash are the only labels stacked on one body. Adding an enum member without adding a
        // case here sends that member to the default placeholder.
        switch (tutorial)
        {
            // The plainest layout: a title, a separator and one body label, with no image, key
            // display or Update. Nothing in this data ends the tutorial by itself, so whatever
            // closes it must live outside this class.
            case Tutorials.Introduction:
                // Only UiElements is set, so Update keeps the default value of TutorialData, as it
                // does in every case that has no completion condition.
                return new TutorialData
                {
                    UiElements = new List<CandideUiElement>
                    {
                        new CandideTextLabel()
                        {
                            // The title text is looked up once, through
                            // StringDefinitions.GetString, when this case runs, and is stored in
                            // Text. The body labels below only receive a StringId and leave the
                            // lookup to the label. A title built here keeps the string that was
                            // current when GetTutorial was called.
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            TextStyle = CandideTextStyle.Title,
                            Text = StringDefinitions.GetString($"Tutorial_{(int)tutorial}"),
                            Wrap = true,
                        },
                        new CandideHorizontalSeparator()
                        {
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            Margin = new CandideThickness(0, 6),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            StringId = $"Tutorial_{(int)tutorial}_Content",
                            Wrap = true,
                            Margin = new CandideThickness(0,24,0,24),
                            Padding = new CandideThickness(6, 0),
                        },
                    }
                };
            // Header and body, then a single row of five items that alternate image, key display,
            // image, key display, image, showing the Grab and then the Attack binding between the
            // three numbered pictures. A half-size picture closes the list. The body's bottom
            // margin is 12 here, against 24 in the Introduction, because the row below carries its
            // own top margin.
            case Tutorials.FirstSetOfTools:
                // This case uses a collection expression instead of new List. The expression is
                // target-typed to the UiElements property, so both spellings fill the same
                // property, and the choice has no effect on what the caller receives.
                return new TutorialData
                {
                    UiElements =
                    [
                        new CandideTextLabel()
                        {
                            // This header block is copied into every case that has a title rather
                            // than shared. A change to the title style, alignment or separator
                            // margin must therefore be repeated in each case to keep the tutorials
                            // consistent.
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            TextStyle = CandideTextStyle.Title,
                            Text = StringDefinitions.GetString($"Tutorial_{(int)tutorial}"),
                            Wrap = true,
                        },
                        new CandideHorizontalSeparator()
                        {
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            Margin = new CandideThickness(0, 6),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            StringId = $"Tutorial_{(int)tutorial}_Content",
                            Wrap = true,
                            Margin = new CandideThickness(0,24,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                        CreateMultipleHorizontal([
                            new CandideImage()
                            {
                                // The sprite path is a literal that is passed to
                                // Content.SpriteSheet each time this case runs. Renaming or moving
                                // the asset means editing this string. The numbered suffixes 1 to
                                // 3 match the left-to-right order in which the pictures are added
                                // to the row.
                                SpriteSheet = Content.SpriteSheet("media/pictures/tutorial/tutorial_flint_1"),
                                Margin = new CandideThickness(0, 12, 0, 24),
                                VerticalAlignment = VerticalAlignment.Center
                            },
                            new CandideKeybindDisplay(Keybinds.Grab)
                            {
                                Scale = 2,
                                Margin = new CandideThickness(12, 12, 12, 24),
                                VerticalAlignment = VerticalAlignment.Center
                            },

                            new CandideImage()
                            {
                                SpriteSheet = Content.SpriteSheet("media/pictures/tutorial/tutorial_flint_2"),
                                Margin = new CandideThickness(0, 12, 0, 24),
                                VerticalAlignment = VerticalAlignment.Center
                            },
                            new CandideKeybindDisplay(Keybinds.Attack)
                            {
                                Scale = 2,
                                Margin = new CandideThickness(12, 12, 12, 24),
                                VerticalAlignment = VerticalAlignment.Center
                            },

                            new CandideImage()
                            {
                                SpriteSheet = Content.SpriteSheet("media/pictures/tutorial/tutorial_flint_3"),
                                Margin = new CandideThickness(0, 12, 0, 24),
                                VerticalAlignment = VerticalAlignment.Center
                            },
                        ]),
                        new CandideImage()
                        {
                            SpriteSheet = Content.SpriteSheet("media/pictures/tutorial/tutorial_flint"),
                            Margin = new CandideThickness(0, 6, 0, 6),
                            Scale = new Vector2(.5f, .5f),
                            VerticalAlignment = VerticalAlignment.Center,
                            HorizontalAlignment = HorizontalAlignment.Center,
                        }
                    ]
                };
            // Header and body, a centered picture, then a two-item row that pairs a short label
            // with the key display for BindSwitchHittingMode. There is no Update, so showing the
            // binding does not watch for that key being pressed.
            case Tutorials.FurnitureMode:
                // UiElements is filled with the older new List collection-initializer syntax. The
                // elements and their order are the same as they would be with the bracket form
                // used elsewhere.
                return new TutorialData
                {
                    UiElements = new List<CandideUiElement>
                    {
                        new CandideTextLabel()
                        {
                            // The title is centered both as an element and in its text alignment,
                            // so a wrapped title stays centered line by line and not only as a
                            // block.
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            TextStyle = CandideTextStyle.Title,
                            Text = StringDefinitions.GetString($"Tutorial_{(int)tutorial}"),
                            Wrap = true,
                        },
                        new CandideHorizontalSeparator()
                        {
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            Margin = new CandideThickness(0, 6),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            StringId = $"Tutorial_{(int)tutorial}_Content",
                            Wrap = true,
                            Margin = new CandideThickness(0,24,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideImage()
                        {
                            SpriteSheet = Content.SpriteSheet("media/pictures/tutorial/tutorial_furniture_mode"),
                            Margin = new CandideThickness(0, 12, 0, 24),
                            VerticalAlignment = VerticalAlignment.Center,
                            HorizontalAlignment = HorizontalAlignment.Center,
                        },
                        CreateElementTuple(
                            new CandideTextLabel
                            {
                                StringId = $"Tutorial_{(int)tutorial}_Content_1",
                                VerticalAlignment = VerticalAlignment.Center,
                            }, 
                            new CandideKeybindDisplay(Keybinds.BindSwitchHittingMode)
                            {
                                Scale = 2,
                                VerticalAlignment = VerticalAlignment.Center,
                            }),

                    }
                };
            // Equipment has no body of its own and falls through to the Dash case. Both values
            // therefore return the same single row with the Dash binding.
            case Tutorials.Equipment:
            // The label key here is the literal "Tutorial_10_Content", not one built from the enum
            // value. Both stacked cases load the same string, and renumbering the enum does not
            // change which string they show.
            case Tutorials.Dash:
                // No title or separator: the whole tutorial is one row made by CreateElementTuple,
                // a text label beside an enlarged key display. It has no Update.
                return new TutorialData
                {
                    UiElements =
                    [
                        CreateElementTuple(
                            new CandideTextLabel
                            {
                                StringId = "Tutorial_10_Content",
                                VerticalAlignment = VerticalAlignment.Center,
                            }, 
                            new CandideKeybindDisplay(Keybinds.Dash)
                            {
                                Scale = 2,
                                VerticalAlignment = VerticalAlignment.Center,
                            }),
                    ]
                };
            // Another one-row tutorial. Its key is built from the enum value and it shows the Grab
            // binding. Without an Update it does not end on its own when the key is used.
            case Tutorials.PickupEntity:
                // The label here does not set Wrap, unlike the header labels. The row is meant to
                // stay one line next to the key display.
                return new TutorialData
                {
                    UiElements =
                    [
                        CreateElementTuple(
                            new CandideTextLabel
                            {
                                StringId = $"Tutorial_{(int)tutorial}_Content",
                                VerticalAlignment = VerticalAlignment.Center,
                            }, 
                            new CandideKeybindDisplay(Keybinds.Grab)
                            {
                                Scale = 2,
                                VerticalAlignment = VerticalAlignment.Center,
                            })
                    ]
                };
            // Header and body with a smaller top margin of 6, then a picture, a row that pairs a
            // wrapped label with the "town_core" unit icon, and a closing label. This is one of
            // three cases that supply an Update, and it finishes when the UI-close binding is
            // pressed.
            case Tutorials.ConstructionUi:
                // Each of the three follow-up text keys adds a suffix (_Content, _Content_1,
                // _Content_2), so the string table needs all three entries for this tutorial's
                // number.
                return new TutorialData
                {
                    UiElements =
                    [
                        new CandideTextLabel()
                        {
                            // Same copied header as the other titled tutorials, with the title
                            // text fetched at build time.
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            TextStyle = CandideTextStyle.Title,
                            Text = StringDefinitions.GetString($"Tutorial_{(int)tutorial}"),
                            Wrap = true,
                        },
                        new CandideHorizontalSeparator()
                        {
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            Margin = new CandideThickness(0, 6),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            StringId = $"Tutorial_{(int)tutorial}_Content",
                            Wrap = true,
                            Margin = new CandideThickness(0,6,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideImage()
                        {
                            SpriteSheet = Content.SpriteSheet("media/pictures/tutorial/tutorial_construction_sites"),
                            Margin = new CandideThickness(0, 12, 0, 6),
                            HorizontalAlignment = HorizontalAlignment.Center,
                        },
                        CreateElementTuple(new CandideTextLabel()
                            {
                                HorizontalAlignment = HorizontalAlignment.Center,
                                TextAlign = TextHorizontalAlignment.Center,
                                StringId = $"Tutorial_{(int)tutorial}_Content_1",
                                Wrap = true,
                                Margin = new CandideThickness(0,6,0,12),
                                Padding = new CandideThickness(6, 0),
                            },
                            new CandideIcon(IconFlag.Units)
                            {
                                Icon = "town_core",
                            }),
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            StringId = $"Tutorial_{(int)tutorial}_Content_2",
                            Wrap = true,
                            Margin = new CandideThickness(0,6,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                    ],
                    Update = delta => {
                        // The lambda ignores its delta argument and polls
                        // Keybinds.UiClose.Pressed() each time it is invoked. The tutorial stays
                        // current until an invocation sees the binding pressed. How often that
                        // happens depends on the code that calls Update.
                        if (Keybinds.UiClose.Pressed()) {
                            // Ending the tutorial is delegated to NewTutorialManager, which is
                            // told to finish whichever tutorial is current. This callback does not
                            // check that the current tutorial is still this one.
                            NewTutorialManager.FinishCurrentTutorial();
                        }
                    },
                };
            // A single row showing the Inventory binding. Its Update watches that same binding, so
            // the key the player is shown is the key that completes the tutorial.
            case Tutorials.Inventory:
                // The bracket collection sits on the same line as UiElements. It is the same
                // target-typed collection expression used in the other cases.
                return new TutorialData
                {
                    UiElements = [
                        CreateElementTuple(
                            new CandideTextLabel
                            {
                                StringId = $"Tutorial_{(int)tutorial}_Content",
                                VerticalAlignment = VerticalAlignment.Center,
                            }, 
                            new CandideKeybindDisplay(Keybinds.Inventory)
                            {
                                Scale = 2,
                                VerticalAlignment = VerticalAlignment.Center,
                            })
                    ],
                    Update = delta => {
                        // Checked once per invocation of Update. The first invocation that sees
                        // the Inventory binding pressed finishes the tutorial, and later presses
                        // have no effect from here once the manager has moved on.
                        if (Keybinds.Inventory.Pressed()) {
                            // Same completion call as the other Update callbacks. Any tutorial
                            // that needs to end on input has to build a callback like this,
                            // because the element list alone never finishes a tutorial.
                            NewTutorialManager.FinishCurrentTutorial();
                        }
                    },
                };
            // Follows the FirstSetOfTools layout: header, body, then a five-item row of three
            // numbered wood pictures with the Grab and Interact bindings between them. Unlike that
            // case, there is no trailing picture after the row.
            case Tutorials.ChopWood:
                // The body label keeps a bottom margin of 12, so the picture row's own top margin
                // of 12 supplies the rest of the space above it.
                return new TutorialData
                {
                    UiElements =
                    [
                        new CandideTextLabel()
                        {
                            // Copied header block. The Wrap and alignment settings must match the
                            // other cases for the titles to look the same.
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            TextStyle = CandideTextStyle.Title,
                            Text = StringDefinitions.GetString($"Tutorial_{(int)tutorial}"),
                            Wrap = true,
                        },
                        new CandideHorizontalSeparator()
                        {
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            Margin = new CandideThickness(0, 6),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            StringId = $"Tutorial_{(int)tutorial}_Content",
                            Wrap = true,
                            Margin = new CandideThickness(0,24,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                        CreateMultipleHorizontal([
                            new CandideImage()
                            {
                                // The image and key-display margins repeat the FirstSetOfTools
                                // values. The key displays add 12 on the left and right to keep
                                // them apart from the neighbouring pictures in the row.
                                SpriteSheet = Content.SpriteSheet("media/pictures/tutorial/tutorial_wood_1"),
                                Margin = new CandideThickness(0, 12, 0, 24),
                                VerticalAlignment = VerticalAlignment.Center
                            },
                            new CandideKeybindDisplay(Keybinds.Grab)
                            {
                                Scale = 2,
                                Margin = new CandideThickness(12, 12, 12, 24),
                                VerticalAlignment = VerticalAlignment.Center
                            },

                            new CandideImage()
                            {
                                SpriteSheet = Content.SpriteSheet("media/pictures/tutorial/tutorial_wood_2"),
                                Margin = new CandideThickness(0, 12, 0, 24),
                                VerticalAlignment = VerticalAlignment.Center
                            },
                            new CandideKeybindDisplay(Keybinds.Interact)
                            {
                                Scale = 2,
                                Margin = new CandideThickness(12, 12, 12, 24),
                                VerticalAlignment = VerticalAlignment.Center
                            },

                            new CandideImage()
                            {
                                SpriteSheet = Content.SpriteSheet("media/pictures/tutorial/tutorial_wood_3"),
                                Margin = new CandideThickness(0, 12, 0, 24),
                                VerticalAlignment = VerticalAlignment.Center
                            },
                        ]),
                    ]
                };
            // Title and separator with no separate body label. Each paragraph is instead paired
            // with an icon or sprite through CreateIconLabelWrapping, and one full-width picture
            // is placed between the third and fourth pairs. The labels here leave
            // VerticalAlignment unset because the helper overwrites it for both items.
            case Tutorials.SplitStack:
                // Four paragraphs use the keys _Content_1 to _Content_4. There is no plain
                // _Content key in this tutorial, so a bare _Content entry for this number would go
                // unused.
                return new TutorialData
                {
                    UiElements = new List<CandideUiElement>
                    {
                        new CandideTextLabel()
                        {
                            // Standard centered title. The rows below it are left-anchored by the
                            // helper, unlike the centered rows made by CreateElementTuple.
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            TextStyle = CandideTextStyle.Title,
                            Text = StringDefinitions.GetString($"Tutorial_{(int)tutorial}"),
                            Wrap = true,
                        },
                        new CandideHorizontalSeparator()
                        {
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            Margin = new CandideThickness(0, 6),
                        },
                        CreateIconLabelWrapping(
                            new CandideIcon(IconFlag.Resources)
                            {
                                Icon = "resource_lumber",
                                Margin = new CandideThickness(0, 6, 0, 6),
                            },
                            new CandideTextLabel()
                            {
                                StringId = $"Tutorial_{(int)tutorial}_Content_1",
                                Wrap = true,
                                Margin = new CandideThickness(0,12,0,12),
                                Padding = new CandideThickness(6, 0),
                            }),
                        CreateIconLabelWrapping(
                            new CandideIcon(IconFlag.Resources)
                            {
                                Icon = "resource_stone",
                                Margin = new CandideThickness(0, 6, 0, 6),
                            },
                            new CandideTextLabel()
                            {
                                TextAlign = TextHorizontalAlignment.Left,
                                StringId = $"Tutorial_{(int)tutorial}_Content_2",
                                Wrap = true,
                                Margin = new CandideThickness(0,12,0,12),
                                Padding = new CandideThickness(6, 0),
                            }),
                        CreateIconLabelWrapping(
                            new CandideImage()
                            {
                                SpriteSheet = Content.SpriteSheet("media/sprites/resources/buckets", 16, 32),
                                Frame = 2,
                                Margin = new CandideThickness(4, 6, 4, 6),
                            },
                            new CandideTextLabel()
                            {
                                StringId = $"Tutorial_{(int)tutorial}_Content_3",
                                Wrap = true,
                                Margin = new CandideThickness(0,12,0,12),
                                Padding = new CandideThickness(6, 0),
                            }),
                        new CandideImage()
                        {
                            SpriteSheet = Content.SpriteSheet("media/pictures/tutorial/tutorial_clay"),
                            Margin = new CandideThickness(0, 6, 0, 6),
                            VerticalAlignment = VerticalAlignment.Center,
                            HorizontalAlignment = HorizontalAlignment.Center,
                        },
                        CreateIconLabelWrapping(
                            new CandideIcon(IconFlag.Resources)
                            {
                                Icon = "resource_clay",
                                Margin = new CandideThickness(0, 6, 0, 6),
                            },
                            new CandideTextLabel()
                            {
                                StringId = $"Tutorial_{(int)tutorial}_Content_4",
                                Wrap = true,
                                Margin = new CandideThickness(0,12,0,12),
                                Padding = new CandideThickness(6, 0),
                            }),
                    }
                };
            // Header, body, a centered bucket picture, then a row pairing a label with the
            // Interact key display. It has no Update, so using Interact does not finish it.
            case Tutorials.Buckets:
                // The _Content key goes to the centered body and _Content_1 to the label inside
                // the row. Both must exist for this tutorial's number.
                return new TutorialData
                {
                    UiElements = new List<CandideUiElement>
                    {
                        new CandideTextLabel()
                        {
                            // Copied title block, with its text fetched at build time like every
                            // other titled case.
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            TextStyle = CandideTextStyle.Title,
                            Text = StringDefinitions.GetString($"Tutorial_{(int)tutorial}"),
                            Wrap = true,
                        },
                        new CandideHorizontalSeparator()
                        {
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            Margin = new CandideThickness(0, 6),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            StringId = $"Tutorial_{(int)tutorial}_Content",
                            Wrap = true,
                            Margin = new CandideThickness(0,24,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideImage()
                        {
                            SpriteSheet = Content.SpriteSheet("media/pictures/tutorial/tutorial_bucket"),
                            Margin = new CandideThickness(0, 12, 0, 24),
                            VerticalAlignment = VerticalAlignment.Center,
                            HorizontalAlignment = HorizontalAlignment.Center,
                        },
                        CreateElementTuple(
                            new CandideTextLabel
                            {
                                StringId = $"Tutorial_{(int)tutorial}_Content_1",
                                VerticalAlignment = VerticalAlignment.Center,
                            }, 
                            new CandideKeybindDisplay(Keybinds.Interact)
                            {
                                Scale = 2,
                                VerticalAlignment = VerticalAlignment.Center,
                            })
                    }
                };
            // The shortest titled layout that has a picture: header, body and one centered image,
            // with no key display, row helper or Update.
            case Tutorials.SmeltingOres:
                // Returned elements are new on each call, including the image, whose sheet is
                // requested again through Content.SpriteSheet.
                return new TutorialData
                {
                    UiElements = new List<CandideUiElement>
                    {
                        new CandideTextLabel()
                        {
                            // Copied title block. Changes to header styling must also be made
                            // here.
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            TextStyle = CandideTextStyle.Title,
                            Text = StringDefinitions.GetString($"Tutorial_{(int)tutorial}"),
                            Wrap = true,
                        },
                        new CandideHorizontalSeparator()
                        {
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            Margin = new CandideThickness(0, 6),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            StringId = $"Tutorial_{(int)tutorial}_Content",
                            Wrap = true,
                            Margin = new CandideThickness(0,24,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideImage()
                        {
                            SpriteSheet = Content.SpriteSheet("media/pictures/tutorial/tutorial_smelting_ores"),
                            Margin = new CandideThickness(0, 12, 0, 24),
                            VerticalAlignment = VerticalAlignment.Center,
                            HorizontalAlignment = HorizontalAlignment.Center,
                        },
                    }
                };
            
            // Same header, body and picture as SmeltingOres, including the same
            // "tutorial_smelting_ores" sprite path, followed by one more centered label keyed
            // _Content_1.
            case Tutorials.WorldTiers:
                // The final label repeats the body's margin of 24 above and 12 below, so the gap
                // around the picture matches on both sides.
                return new TutorialData
                {
                    UiElements = new List<CandideUiElement>
                    {
                        new CandideTextLabel()
                        {
                            // Copied title block for this tutorial.
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            TextStyle = CandideTextStyle.Title,
                            Text = StringDefinitions.GetString($"Tutorial_{(int)tutorial}"),
                            Wrap = true,
                        },
                        new CandideHorizontalSeparator()
                        {
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            Margin = new CandideThickness(0, 6),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            StringId = $"Tutorial_{(int)tutorial}_Content",
                            Wrap = true,
                            Margin = new CandideThickness(0,24,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideImage()
                        {
                            SpriteSheet = Content.SpriteSheet("media/pictures/tutorial/tutorial_smelting_ores"),
                            Margin = new CandideThickness(0, 12, 0, 24),
                            VerticalAlignment = VerticalAlignment.Center,
                            HorizontalAlignment = HorizontalAlignment.Center,
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            StringId = $"Tutorial_{(int)tutorial}_Content_1",
                            Wrap = true,
                            Margin = new CandideThickness(0,24,0,12),
                            Padding = new CandideThickness(6, 0),
                        }
                    }
                };
            // No title or separator: one wrapped label and an Update callback that finishes the
            // tutorial once PlayerUi.InventoryWindow is not visible.
            case Tutorials.PlayerCrafting:
                // The discard parameter in the Update lambda shows that the elapsed-time argument
                // plays no part in the check.
                return new TutorialData
                {
                    UiElements = new List<CandideUiElement>
                    {
                        new CandideTextLabel()
                        {
                            // The label sets no alignment or margins, so it takes whatever
                            // defaults the label type provides.
                            StringId = $"Tutorial_{(int)tutorial}_Content",
                            Wrap = true,
                        },
                    },
                    Update = _ => {
                        // Ends the tutorial on the first invocation that finds the inventory
                        // window hidden. If Update runs while the window has not yet been opened,
                        // it finishes at once, so this tutorial has to be started while that
                        // window is visible for the text to stay on screen.
                        if (!PlayerUi.InventoryWindow.Visible) {
                            // Same manager call as the other callbacks. Nothing here tracks
                            // whether the window was ever seen open.
                            NewTutorialManager.FinishCurrentTutorial();
                        }
                    }
                };
            // Title and separator followed by three centered labels, a centered citizen picture,
            // and a last label. The gap above _Content_1 is 24 rather than 12, which sets that
            // paragraph slightly apart from the first.
            case Tutorials.Citizens:
                // Keys run from _Content through _Content_3. The picture sits between _Content_2
                // and _Content_3 in list order.
                return new TutorialData
                {
                    UiElements =
                    [
                        new CandideTextLabel()
                        {
                            // Copied header block. The rest of this case uses the capitalised
                            // _Content key spelling.
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            TextStyle = CandideTextStyle.Title,
                            Text = StringDefinitions.GetString($"Tutorial_{(int)tutorial}"),
                            Wrap = true,
                        },
                        new CandideHorizontalSeparator()
                        {
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            Margin = new CandideThickness(0, 6),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            StringId = $"Tutorial_{(int)tutorial}_Content",
                            Wrap = true,
                            Margin = new CandideThickness(0,12,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            StringId = $"Tutorial_{(int)tutorial}_Content_1",
                            Wrap = true,
                            Margin = new CandideThickness(0,24,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            StringId = $"Tutorial_{(int)tutorial}_Content_2",
                            Wrap = true,
                            Margin = new CandideThickness(0,12,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideImage() {
                            SpriteSheet = Content.SpriteSheet("media/pictures/tutorial/tutorial_citizen"),
                            Margin = new CandideThickness(0, 12, 0, 12),
                            VerticalAlignment = VerticalAlignment.Center,
                            HorizontalAlignment = HorizontalAlignment.Center,
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            StringId = $"Tutorial_{(int)tutorial}_Content_3",
                            Wrap = true,
                            Margin = new CandideThickness(0,12,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                    ]
                };
            // Header, body, a centered building-selection picture and one closing label. It has no
            // Update.
            case Tutorials.ConstructionUpgradesUi:
                // The closing label copies the body's margin of 24 above and 12 below, giving
                // equal spacing around the picture.
                return new TutorialData
                {
                    UiElements =
                    [
                        new CandideTextLabel()
                        {
                            // Copied title block for this tutorial.
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            TextStyle = CandideTextStyle.Title,
                            Text = StringDefinitions.GetString($"Tutorial_{(int)tutorial}"),
                            Wrap = true,
                        },
                        new CandideHorizontalSeparator()
                        {
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            Margin = new CandideThickness(0, 6),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            StringId = $"Tutorial_{(int)tutorial}_Content",
                            Wrap = true,
                            Margin = new CandideThickness(0,24,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideImage() {
                            SpriteSheet = Content.SpriteSheet("media/pictures/tutorial/tutorial_select_building"),
                            Margin = new CandideThickness(0, 12, 0, 24),
                            VerticalAlignment = VerticalAlignment.Center,
                            HorizontalAlignment = HorizontalAlignment.Center,
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            StringId = $"Tutorial_{(int)tutorial}_Content_1",
                            Wrap = true,
                            Margin = new CandideThickness(0,24,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                    ]
                };
            // The body labels are centered as elements but left-aligned in their text. Two
            // sections follow, each a bold MainBold heading label with no margin and then a padded
            // body label with 12 below. Heading keys end in _title, for example _Content_2_title
            // before _Content_2.
            case Tutorials.Town:
                // Frame is set to 0 on the town picture, choosing a frame from the sheet
                // explicitly instead of relying on the image's default.
                return new TutorialData
                {
                    UiElements =
                    [
                        new CandideTextLabel()
                        {
                            // Copied title block. From here on, the section labels are
                            // left-anchored instead of centered.
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            TextStyle = CandideTextStyle.Title,
                            Text = StringDefinitions.GetString($"Tutorial_{(int)tutorial}"),
                            Wrap = true,
                        },
                        new CandideHorizontalSeparator()
                        {
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            Margin = new CandideThickness(0, 6),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_Content",
                            Wrap = true,
                            Margin = new CandideThickness(0,12,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideImage() {
                            SpriteSheet = Content.SpriteSheet("media/pictures/tutorial/tutorial_towncore"),
                            Frame = 0,
                            Margin = new CandideThickness(0, 6, 0, 6),
                            VerticalAlignment = VerticalAlignment.Center,
                            HorizontalAlignment = HorizontalAlignment.Center,
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_Content_1",
                            Wrap = true,
                            Margin = new CandideThickness(0,12,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_Content_2_title",
                            TextStyle = CandideTextStyle.MainBold,
                            Wrap = true,
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_Content_2",
                            Wrap = true,
                            Margin = new CandideThickness(0,0,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_Content_3_title",
                            TextStyle = CandideTextStyle.MainBold,
                            Wrap = true,
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_Content_3",
                            Wrap = true,
                            Margin = new CandideThickness(0,0,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                    ]
                };
            
            // Keys in this case use lowercase content, for example _content_1_2, unlike the
            // capitalised spelling in earlier cases. They are passed as written, so the string
            // table entries must use this spelling. Four CandideIconLabel headings use fixed keys
            // such as "Gods_Offerings" that are not derived from the enum value, and each is
            // followed by one or two left-aligned paragraphs.
            case Tutorials.Altar:
                // The icon labels carry a top margin of 9 and a bottom margin of 3, which places
                // each heading closer to the paragraph under it than to the one above.
                return new TutorialData
                {
                    UiElements =
                    [
                        new CandideTextLabel()
                        {
                            // Copied title block. Its key uses the same "Tutorial_" prefix even
                            // though the body keys below use lowercase content.
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            TextStyle = CandideTextStyle.Title,
                            Text = StringDefinitions.GetString($"Tutorial_{(int)tutorial}"),
                            Wrap = true,
                        },
                        new CandideHorizontalSeparator()
                        {
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            Margin = new CandideThickness(0, 6),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_content",
                            Wrap = true,
                            Margin = new CandideThickness(0,12,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideIconLabel(IconFlag.Resources, false)
                        {
                            Icon = "offering",
                            StringId = "Gods_Offerings",
                            Margin = new CandideThickness(0,9,0,3),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_content_1",
                            Wrap = true,
                            Margin = new CandideThickness(0,0,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_content_1_2",
                            Wrap = true,
                            Margin = new CandideThickness(0,0,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideIconLabel(IconFlag.Resources, false)
                        {
                            Icon = "scroll:red",
                            StringId = "Gods_Quests",
                            Margin = new CandideThickness(0,9,0,3),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_content_2",
                            Wrap = true,
                            Margin = new CandideThickness(0,6,0,6),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_content_2_2",
                            Wrap = true,
                            Margin = new CandideThickness(0,6,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideIconLabel(IconFlag.Resources, false)
                        {
                            Icon = "blessing",
                            StringId = "Gods_Blessings",
                            Margin = new CandideThickness(0,9,0,3),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_content_3",
                            Wrap = true,
                            Margin = new CandideThickness(0,6,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideIconLabel(IconFlag.Resources, false)
                        {
                            Icon = "skull",
                            StringId = "Gods_Sacrifices",
                            Margin = new CandideThickness(0,9,0,3),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_content_4",
                            Wrap = true,
                            Margin = new CandideThickness(0,6,0,6),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_content_4_2",
                            Wrap = true,
                            Margin = new CandideThickness(0,6,0,12),
                            Padding = new CandideThickness(6, 0),
                        }
                    ]
                };
            // Header, then three left-aligned paragraphs (_content, _content_1, _content_1_2) and
            // one bold-titled section made of a heading and two paragraphs. Keys use the lowercase
            // content spelling, like the Altar case.
            case Tutorials.GatheringJobs:
                // The heading carries a top margin of 6 and no bottom margin, so it sits directly
                // above the paragraph that it titles.
                return new TutorialData
                {
                    UiElements =
                    [
                        new CandideTextLabel()
                        {
                            // Copied title block for this tutorial.
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            TextStyle = CandideTextStyle.Title,
                            Text = StringDefinitions.GetString($"Tutorial_{(int)tutorial}"),
                            Wrap = true,
                        },
                        new CandideHorizontalSeparator()
                        {
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            Margin = new CandideThickness(0, 6),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_content",
                            Wrap = true,
                            Margin = new CandideThickness(0,12,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_content_1",
                            Wrap = true,
                            Margin = new CandideThickness(0,12,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_content_1_2",
                            Wrap = true,
                            Margin = new CandideThickness(0,12,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_content_2_title",
                            TextStyle = CandideTextStyle.MainBold,
                            Wrap = true,
                            Margin = new CandideThickness(0,6,0,0),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_content_2",
                            Wrap = true,
                            Margin = new CandideThickness(0,6,0,6),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_content_2_2",
                            Wrap = true,
                            Margin = new CandideThickness(0,6,0,12),
                            Padding = new CandideThickness(6, 0),
                        }
                    ]
                };
            // Same structure as GatheringJobs with a third titled section added (_content_3_title,
            // _content_3, _content_3_2). A layout change meant for both job tutorials has to be
            // made in both cases.
            case Tutorials.CraftingJobs:
                // Eleven elements in order: title, separator, three paragraphs, then two sections,
                // each made of a heading and two paragraphs.
                return new TutorialData
                {
                    UiElements =
                    [
                        new CandideTextLabel()
                        {
                            // Copied title block for this tutorial.
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            TextStyle = CandideTextStyle.Title,
                            Text = StringDefinitions.GetString($"Tutorial_{(int)tutorial}"),
                            Wrap = true,
                        },
                        new CandideHorizontalSeparator()
                        {
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            Margin = new CandideThickness(0, 6),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_content",
                            Wrap = true,
                            Margin = new CandideThickness(0,12,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_content_1",
                            Wrap = true,
                            Margin = new CandideThickness(0,12,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_content_1_2",
                            Wrap = true,
                            Margin = new CandideThickness(0,12,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_content_2_title",
                            TextStyle = CandideTextStyle.MainBold,
                            Wrap = true,
                            Margin = new CandideThickness(0,6,0,0),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_content_2",
                            Wrap = true,
                            Margin = new CandideThickness(0,6,0,6),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_content_2_2",
                            Wrap = true,
                            Margin = new CandideThickness(0,6,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_content_3_title",
                            TextStyle = CandideTextStyle.MainBold,
                            Wrap = true,
                            Margin = new CandideThickness(0,6,0,0),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_content_3",
                            Wrap = true,
                            Margin = new CandideThickness(0,6,0,6),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_content_3_2",
                            Wrap = true,
                            Margin = new CandideThickness(0,6,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                    ]
                };
            // The picture comes between the separator and the text here rather than after the
            // body. Vector2(0.4f) sets both components to 0.4, so the image is scaled evenly. Four
            // left-aligned paragraphs follow, using keys up to _content_1_3.
            case Tutorials.BaseTutorialComplete:
                // There is no Update, so this tutorial is ended by whatever closes tutorials
                // outside this class.
                return new TutorialData
                {
                    UiElements =
                    [
                        new CandideTextLabel()
                        {
                            // Copied title block. It is the last case that uses the shared header.
                            HorizontalAlignment = HorizontalAlignment.Center,
                            TextAlign = TextHorizontalAlignment.Center,
                            TextStyle = CandideTextStyle.Title,
                            Text = StringDefinitions.GetString($"Tutorial_{(int)tutorial}"),
                            Wrap = true,
                        },
                        new CandideHorizontalSeparator()
                        {
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            Margin = new CandideThickness(0, 6),
                        },
                        new CandideImage() {
                            SpriteSheet = Content.SpriteSheet("media/pictures/tutorial/kelpieville"),
                            Frame = 0,
                            Scale = new Vector2(0.4f),
                            Margin = new CandideThickness(0, 6, 0, 6),
                            VerticalAlignment = VerticalAlignment.Center,
                            HorizontalAlignment = HorizontalAlignment.Center,
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_content",
                            Wrap = true,
                            Margin = new CandideThickness(0,12,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_content_1",
                            Wrap = true,
                            Margin = new CandideThickness(0,12,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_content_1_2",
                            Wrap = true,
                            Margin = new CandideThickness(0,12,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideTextLabel()
                        {
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"Tutorial_{(int)tutorial}_content_1_3",
                            Wrap = true,
                            Margin = new CandideThickness(0,12,0,12),
                            Padding = new CandideThickness(6, 0),
                        }
                    ]
                };
            // No title or separator. The text uses the fixed key "EarlyAccess_EndPlate" rather
            // than one built from the enum value, so renumbering leaves it unchanged. It is
            // followed by a picture scaled to 0.4, and this is the only element in the method that
            // sets DrawSmooth.
            case Tutorials.EarlyAccessMainQuestlineComplete:
                // The image sets Frame to 0 and is centered on both axes inside its slot.
                return new TutorialData
                {
                    UiElements =
                    [
                        new CandideTextLabel()
                        {
                            // A left-aligned wrapped label with padding 6 on its sides, matching
                            // the padding that the other body labels use.
                            HorizontalAlignment = HorizontalAlignment.Left,
                            TextAlign = TextHorizontalAlignment.Left,
                            StringId = $"EarlyAccess_EndPlate",
                            Wrap = true,
                            Margin = new CandideThickness(0,12,0,12),
                            Padding = new CandideThickness(6, 0),
                        },
                        new CandideImage() {
                            SpriteSheet = Content.SpriteSheet("media/pictures/vallazo"),
                            Frame = 0,
                            Scale = new Vector2(0.4f),
                            Margin = new CandideThickness(0, 6, 0, 6),
                            VerticalAlignment = VerticalAlignment.Center,
                            HorizontalAlignment = HorizontalAlignment.Center,
                            DrawSmooth = true,
                        },
                    ]
                };
            // Reached by any Tutorials member with no case above, and by any integer cast to
            // Tutorials that matches no named member. It returns a list with one element and no
            // Update, rather than throwing or returning null.
            default:
                // Callers always get a usable TutorialData from this method, even for tutorials
                // that have no content defined yet.
                return new TutorialData
                {
                    UiElements =
                    [
                        new CandideTextLabel
                        {
                            // The placeholder text is assigned directly through Text, not through
                            // StringDefinitions or a StringId, so it shows the same fixed string
                            // in every language.
                            Text = "Unknown"
                        }
                    ]
                };
        }
    }

    /// <summary>
    /// Puts two elements in one horizontally centered stack panel and returns the panel as a plain
    /// CandideUiElement. Unlike CreateIconLabelWrapping, it sets no column proportions, GridColumn
    /// or alignment on the children, so each child keeps the settings the caller gave it.
    /// </summary>
    public static CandideUiElement CreateElementTuple(CandideUiElement first, CandideUiElement second)
    {
        // A new panel is made on each call, so rows built for different tutorials never share a
        // container.
        var panel = new CalratecHorizontalStackPanel
        {
            HorizontalAlignment = HorizontalAlignment.Center
        };
        // Children are added in argument order, so first comes before second within the panel.
        panel.AddChild(first);
        // Both children are added unconditionally. Nothing here checks for null, so any null
        // handling is left to AddChild.
        panel.AddChild(second);
        // The return type is the base element type, which lets the panel go straight into a
        // UiElements list next to labels and images.
        return panel;
    }

    /// <summary>
    /// Same centered panel as CreateElementTuple, but for any number of children, added in list
    /// order. An empty list gives an empty panel. A null list throws NullReferenceException when
    /// foreach reads it.
    /// </summary>
    public static CandideUiElement CreateMultipleHorizontal(List<CandideUiElement> elements)
    {
        // Like the tuple helper, it sets only HorizontalAlignment on the panel, so any spacing
        // between items has to come from the children's own margins, as the key displays in the
        // tool rows do.
        var panel = new CalratecHorizontalStackPanel
        {
            HorizontalAlignment = HorizontalAlignment.Center
        };

        // It iterates the list that the caller passed, without copying it. The collection
        // expressions at the call sites create a new list for each call.
        foreach (var element in elements)
        {
            // Each element keeps whatever margins and alignment the caller set. The helper does
            // not override them.
            panel.AddChild(element);
        }

        // Returned as the base element type so that it can sit directly in a tutorial's element
        // list.
        return panel;
    }
    
    /// <summary>
    /// Builds a left-anchored row with two columns: an Auto column sized to the first element and a
    /// Fill column that takes the rest of the width. The label placed in the Fill column therefore
    /// wraps within the width left beside the icon. The helper changes the elements it is given
    /// rather than copying them.
    /// </summary>
    public static CandideUiElement CreateIconLabelWrapping(CandideUiElement first, CandideUiElement second)
    {
        // The nested ColumnsProportions initializer has no new, so C# calls Add on the panel's
        // existing collection instead of replacing it. This leaves exactly the two entries given
        // here only if that collection starts out empty.
        var panel = new CalratecHorizontalStackPanel
        {
            HorizontalAlignment = HorizontalAlignment.Left,
            ColumnsProportions = {
                Proportion.Auto,
                Proportion.Fill,
            }
        };
        // Overwrites any VerticalAlignment the caller set, so the icon is always centered against
        // the label's height, which may span several wrapped lines.
        first.VerticalAlignment = VerticalAlignment.Center;
        // The label is centered vertically too. This is why the SplitStack labels do not set
        // VerticalAlignment themselves.
        second.VerticalAlignment = VerticalAlignment.Center;
        // Column 1 is the Fill column, which gives the label the remaining width. The first
        // element's GridColumn is not set here, so it stays at whatever value it already had.
        second.GridColumn = 1;
        
        // The first element is added before the label, matching the order of the Auto and Fill
        // column entries above.
        panel.AddChild(first);
        // After both children are added, the label is the one that takes the remaining width
        // through its column index.
        panel.AddChild(second);
        // Returned as the base element type so that the SplitStack list can hold it directly.
        return panel;
    }

    /// <summary>
    /// A fixed order of fifteen tutorials, and each one has its own case in GetTutorial, so none of
    /// them reaches the default placeholder. The order is independent of the switch order: ChopWood
    /// comes before FurnitureMode here. Equipment, Dash, PickupEntity, Inventory, PlayerCrafting,
    /// BaseTutorialComplete and EarlyAccessMainQuestlineComplete are not listed.
    /// </summary>
    public static Tutorials[] JournalTutorials =
    [
        Tutorials.Introduction,
        Tutorials.FirstSetOfTools,
        Tutorials.ChopWood,
        Tutorials.FurnitureMode,
        Tutorials.SplitStack,
        Tutorials.Town,
        Tutorials.Citizens,
        Tutorials.Altar,
        Tutorials.ConstructionUi,
        Tutorials.GatheringJobs,
        Tutorials.CraftingJobs,
        Tutorials.ConstructionUpgradesUi,
        Tutorials.Buckets,
        Tutorials.SmeltingOres,
        Tutorials.WorldTiers,
    ];
}
