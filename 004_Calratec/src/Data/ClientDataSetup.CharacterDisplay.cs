/*
 * Builds a fixed table of character display entries and returns it as a new list on each call.
 * Each entry pairs a string Id with an array of fragments, and most head entries also set
 * SpacTagsToHide. Each fragment takes an integer first, then a part name, then zero, one or two
 * pairs of a material name and a number. SetupCharacterDisplayData appends entries one Add call at
 * a time, so the list order is exactly the order written here. The only value shared between
 * entries is the no_head_spe array, and nothing outlives the call except the returned list.
 */
using System.Collections.Generic;

namespace Calratec.Data;

public partial class ClientDataSetup
{
    /// <summary>
    /// Private and static, so it reads no instance state. Every call builds new entry and fragment
    /// objects, so one caller's list never aliases another's.
    /// </summary>
    private static List<CharacterDisplayData> SetupCharacterDisplayData()
    {
        // Nothing here sorts the list, removes repeats or checks Ids. It holds one item per Add
        // call, in the order the calls are written.
        List<CharacterDisplayData> display = new List<CharacterDisplayData>();
        // The same array reference goes to every entry below that sets SpacTagsToHide; entries do
        // not each build their own. Writing into this array after the entries exist is therefore
        // not a way to change a single entry alone.
        int[] no_head_spe = { 6 };

        // Every metal pants entry passes 5 first, "pants_metal" as the part and "metal" as the
        // material, and they differ only in the last number. Copper passes 0, bronze 1, silver 2,
        // iron 3, darkiron 4 and gold 5, though they are added in a different order from those
        // numbers.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:pants:copper",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(5, "pants_metal", "metal", 0),
            }
        });
        // Bronze passes 1 with "metal". The bronze head and bronze armour entries further down
        // also pass 1 with "metal", so the three pieces of this tier share a number.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:pants:bronze",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(5, "pants_metal", "metal", 1),
            }
        });
        // Iron is the third pants entry added but passes 3, not 2; silver, added later, takes 2.
        // The list position and the number are independent, so reordering the Add calls changes no
        // fragment value.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:pants:iron",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(5, "pants_metal", "metal", 3),
            }
        });
        // Dark iron passes 4 with "metal", but the dark iron arrow and javelin pass 6 with
        // "weapon". Numbers under different material names follow separate orders, so copy a
        // number only within the same material name.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:pants:darkiron",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(5, "pants_metal", "metal", 4),
            }
        });
        // Silver at 2 matches the silver head and silver armour, which also pass 2 with "metal"
        // for their helmet, armour, shoulders and sleeves.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:pants:silver",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(5, "pants_metal", "metal", 2),
            }
        });
        // Gold passes 5, as do the gold head and gold armour. Among the copper-to-gold armour
        // tiers, gold is the only one using "Armour_max" in place of "Armour_metal".
        display.Add(new CharacterDisplayData() {
            Id = "cdd:pants:gold",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(5, "pants_metal", "metal", 5),
            }
        });
        // Leather pants switch the part to "pants_leather" and the material to "leather" but keep
        // 5 as the first argument. The plain leather tier passes 0, the same number its head and
        // armour use.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:pants:leather",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(5, "pants_leather", "leather", 0),
            }
        });
        // Tough leather passes 1, the number its hood top, hood base, armour, shoulders and
        // sleeves also use. Changing it here keeps the set matched only if those entries change
        // too.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:pants:leather:tough",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(5, "pants_leather", "leather", 1),
            }
        });
        // Chitin passes leather 6, matching its armour and belt and its leather helmet. The
        // helmet's fin decoration switches to "metal" 4, so not every chitin part carries 6.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:pants:leather:chitin",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(5, "pants_leather", "leather", 6),
            }
        });
        // Bone splint passes leather 5 here. Its head and armour entries contain no "leather"
        // fragment at all, so for this set the number is not echoed elsewhere.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:pants:leather:bonesplint",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(5, "pants_leather", "leather", 5),
            }
        });
        // Fire scale passes 4, matched by the leather hood parts of its head and by the armour,
        // shoulders and leather sleeves of its armour.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:pants:leather:firescale",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(5, "pants_leather", "leather", 4),
            }
        });
        // Spectral takes 8, the highest of these six leather pants numbers (0, 1, 6, 5, 4, 8). Its
        // hood top and the leather parts of its armour also pass 8.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:pants:leather:spectral",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(5, "pants_leather", "leather", 8),
            }
        });
        // Shoe entries pass 6 first, with "shoes" and "leather". The 6 inside no_head_spe is a
        // separate value; nothing in this method ties the two together.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:shoes:camillus",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(6, "shoes", "leather", 0),
            }
        });
        // Cultus shoes pass leather 1. The cultus head and armour use fabric numbers only, so this
        // number has no partner in those sets.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:shoes:cultus",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(6, "shoes", "leather", 1),
            }
        });
        // Augur shoes pass leather 2. The augur head and armour also use 7 and 10 with "fabric",
        // not "leather".
        display.Add(new CharacterDisplayData() {
            Id = "cdd:shoes:augur",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(6, "shoes", "leather", 2),
            }
        });
        // Flamines passes the same part, material and number as augur, so these two entries differ
        // only by Id. Changing one does not change the other.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:shoes:flamines",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(6, "shoes", "leather", 2),
            }
        });
        // Sacrorum passes leather 4. The sacrorum armour uses leather 6, so shoes and armour in
        // this set differ.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:shoes:sacrorum",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(6, "shoes", "leather", 4),
            }
        });
        // Pontifex shoes take leather 8, which matches the belt, shoulders and leather sleeves in
        // the pontifex armour entry.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:shoes:pontifex",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(6, "shoes", "leather", 8),
            }
        });
        // One entry can hold several fragments with the same first argument: here two decorations
        // both pass 18, alongside the helmet at 17. All three pass metal 3, the number the iron
        // tier uses.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:helmet:gladiator:iron",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "helmet_standard", "metal", 3),
                new CharacterDisplayFragment(18, "helmet_decoration_fin", "metal", 3),
                new CharacterDisplayFragment(18, "helmet_decoration_gladiatorfront", "metal", 3),
            }
        });
        // The copper head uses "Helmet_pot", and it is the only entry with that part. The bronze
        // to gold tiers use "Helmet_standard" with their own metal numbers.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:copper",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Helmet_pot", "metal", 0),
            }
        });

        // Bronze has only the base helmet. Iron adds one 18 decoration and silver and gold add two
        // each, so the fragment count runs one, two, three, three up the tiers.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:bronze",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Helmet_standard", "metal", 1),
            }
        });

        // The iron head's frontpiece repeats metal 3, so helmet and decoration stay on the same
        // iron number.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:iron",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Helmet_standard", "metal", 3),
                new CharacterDisplayFragment(18, "Helmet_decoration_frontpiece", "metal", 3),
            }
        });

        // The crest uses the six-argument form, carrying a "details" pair and a "metal" pair, both
        // at 2. A fragment can therefore hold two material choices where the others hold one.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:silver",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Helmet_standard", "metal", 2),
                new CharacterDisplayFragment(18, "Helmet_decoration_crestum", "details", 2, "metal", 2),
                new CharacterDisplayFragment(18, "Helmet_decoration_frontpiece", "metal", 2),
            }
        });

        // The centurion piece passes "details" 2 while the helmet and frontpiece pass "metal" 5.
        // Its number follows the "details" list, not the gold metal tier.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:gold",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Helmet_standard", "metal", 5),
                new CharacterDisplayFragment(18, "Helmet_decoration_frontpiece", "metal", 5),
                new CharacterDisplayFragment(18, "Helmet_decoration_centurion", "details", 2),
            }
        });

        // The plain leather head is a single hood top at 17 with leather 0, the same number as
        // plain leather pants and armour.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:leather",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Hood_top_leather", "leather", 0),
            }
        });

        // Tough leather adds a hood base at 16 after the top at 17. The array keeps fragments in
        // the written order, so they need not be sorted by first argument.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:leather:tough",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Hood_top_leather", "leather", 1),
                new CharacterDisplayFragment(16, "Hood_base_leather", "leather", 1),
            }
        });

        // A leather-tier head built on "Helmet_standard_leather" at leather 6, with a metal fin at
        // 4. The same fin part appears with metal 3, 2 and 0 in other entries.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:leather:chitin",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Helmet_standard_leather", "leather", 6),
                new CharacterDisplayFragment(18, "Helmet_decoration_fin", "metal", 4),
            }
        });

        // This leather-named head has no leather fragment. Its fabric hood passes 10, the same
        // number as the tunic in the bone splint armour, and two metal decorations follow at 4 and
        // 2.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:leather:bonesplint",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Hood_top_fabric", "fabric", 10),
                new CharacterDisplayFragment(18, "Helmet_decoration_murmillo", "metal", 4),
                new CharacterDisplayFragment(18, "Helmet_decoration_gladiatorfront", "metal", 2),
            }
        });

        // Two fragments pass 17 here: a metal helmet at 0 and a leather hood top at 4. One entry
        // may fill the same first argument twice with different materials, and the base and
        // decoration add 16 and 18.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:leather:firescale",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Helmet_standard", "metal", 0),
                new CharacterDisplayFragment(17, "Hood_top_leather", "leather", 4),
                new CharacterDisplayFragment(16, "Hood_base_leather", "leather", 4),
                new CharacterDisplayFragment(18, "Helmet_decoration_murmillo", "metal", 4),
            }
        });

        // The mane lists "details" before "metal", both at 6. The pontifex head below lists
        // "metal" first, so the pair order inside a six-argument fragment is not fixed across
        // entries.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:leather:spectral",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Hood_top_leather", "leather", 8),
                new CharacterDisplayFragment(18, "Helmet_decoration_mane", "details", 6, "metal", 6),
                new CharacterDisplayFragment(18, "Helmet_decoration_gladiatorfront", "metal", 6),
            }
        });

        // Camillus uses fabric 12 on the hood top, the same number as the tunic and sleeves in the
        // camillus armour.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:camillus",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Hood_top_fabric", "fabric", 12),
            }
        });

        // Top and base both pass fabric 14, the highest fabric number in this method. The cultus
        // armour uses fabric 7 instead.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:cultus",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Hood_top_fabric", "fabric", 14),
                new CharacterDisplayFragment(16, "Hood_base_fabric", "fabric", 14),
            }
        });

        // The augur head also places a "Neck" at 14. Every neck fragment here passes 14, whether
        // it sits in a head or a chest entry, and both pieces share fabric 7.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:augur",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Hood_top_fabric", "fabric", 7),
                new CharacterDisplayFragment(14, "Neck", "fabric", 7),
            }
        });

        // Flamines builds its head from leather parts at 4: a leather helmet and a leather spike.
        // The basalt head uses the metal "Helmet_decoration_spike" instead.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:flamines",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Helmet_standard_leather", "leather", 4),
                new CharacterDisplayFragment(18, "Helmet_decoration_spike_leather", "leather", 4),
            }
        });

        // Sacrorum sets no SpacTagsToHide, so that property keeps whatever default it has. The
        // fossor, mirage, onager, pyroclast and withered laurels heads also leave it unset.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:sacrorum",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Laurels", "metal", 5),
            }
        });

        // The mane decoration at 18 comes before the hood top at 17, and its pairs run "metal" 5
        // then "details" 9, the reverse of the spectral head.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:pontifex",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(18, "Helmet_decoration_mane", "metal", 5, "details", 9),
                new CharacterDisplayFragment(17, "Hood_top_fabric", "fabric", 1),
            }
        });

        // Copper armour has no 13 shoulder piece. From bronze on, one is added, named small,
        // medium, then large for bronze, iron and silver, and large again for gold. The sleeve
        // fabric 6 repeats the tunic's 6.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:armour:copper",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(12, "Armour_metal", "metal", 0),
                new CharacterDisplayFragment(4, "Tunic", "fabric", 6),
                new CharacterDisplayFragment(15, "Sleeves_tunic_armour_metal", "metal", 0, "fabric", 6),
            }
        });

        // Bronze writes its sleeve pairs as "fabric" then "metal", while copper, iron, silver and
        // gold put "metal" first. The numbers still match the tunic (6) and the armour (1).
        display.Add(new CharacterDisplayData() {
            Id = "cdd:armour:bronze",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(12, "Armour_metal", "metal", 1),
                new CharacterDisplayFragment(4, "Tunic", "fabric", 6),
                new CharacterDisplayFragment(13, "Shoulders_small_metal", "metal", 1),
                new CharacterDisplayFragment(15, "Sleeves_tunic_armour_metal", "fabric", 6, "metal", 1),
            }
        });

        // For iron, the armour, shoulders and sleeve metal all pass 3, and the tunic and sleeve
        // fabric pass 6. Editing this tier means keeping those four values in step.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:armour:iron",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(12, "Armour_metal", "metal", 3),
                new CharacterDisplayFragment(4, "Tunic", "fabric", 6),
                new CharacterDisplayFragment(13, "Shoulders_medium_metal", "metal", 3),
                new CharacterDisplayFragment(15, "Sleeves_tunic_armour_metal", "metal", 3, "fabric", 6),
            }
        });

        // Silver repeats the iron layout with metal 2 and large shoulders. Only the numbers and
        // the shoulder size name separate the tiers.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:armour:silver",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(12, "Armour_metal", "metal", 2),
                new CharacterDisplayFragment(4, "Tunic", "fabric", 6),
                new CharacterDisplayFragment(13, "Shoulders_large_metal", "metal", 2),
                new CharacterDisplayFragment(15, "Sleeves_tunic_armour_metal", "metal", 2, "fabric", 6),
            }
        });

        // Gold swaps in "Armour_max" but otherwise follows the same four-part layout: metal 5 on
        // armour, shoulders and sleeves, and fabric 6 on tunic and sleeves.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:armour:gold",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(12, "Armour_max", "metal", 5),
                new CharacterDisplayFragment(4, "Tunic", "fabric", 6),
                new CharacterDisplayFragment(13, "Shoulders_large_metal", "metal", 5),
                new CharacterDisplayFragment(15, "Sleeves_tunic_armour_metal", "metal", 5, "fabric", 6),
            }
        });

        // Plain leather armour has no shoulder fragment, like copper. Its tunic and sleeves share
        // fabric 12, and the armour and sleeve leather share 0.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:armour:leather",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(12, "Armour_leather", "leather", 0),
                new CharacterDisplayFragment(4, "Tunic", "fabric", 12),
                new CharacterDisplayFragment(15, "Sleeves_tunic_armour_leather", "leather", 0, "fabric", 12),
            }
        });

        // Tough leather changes the tunic fabric to 5 and repeats it in the sleeve pair. Armour,
        // small shoulders and sleeves share leather 1.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:armour:leather:tough",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(12, "Armour_leather", "leather", 1),
                new CharacterDisplayFragment(4, "Tunic", "fabric", 5),
                new CharacterDisplayFragment(13, "Shoulders_small_leather", "leather", 1),
                new CharacterDisplayFragment(15, "Sleeves_tunic_armour_leather", "leather", 1, "fabric", 5),
            }
        });

        // Chitin uses "Tunic_sleeveless" and adds no 15 sleeve fragment, unlike the other leather
        // tiers. The belt at 14 repeats leather 6.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:armour:leather:chitin",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "Tunic_sleeveless", "fabric", 2),
                new CharacterDisplayFragment(12, "Armour_leather", "leather", 6),
                new CharacterDisplayFragment(14, "Belt", "leather", 6),
            }
        });

        // This leather-named tier is built from metal parts: "Armour_max", small shoulders and
        // metal sleeves, all at metal 2, over a tunic at fabric 10.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:armour:leather:bonesplint",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(12, "Armour_max", "metal", 2),
                new CharacterDisplayFragment(4, "Tunic", "fabric", 10),
                new CharacterDisplayFragment(13, "Shoulders_small_metal", "metal", 2),
                new CharacterDisplayFragment(15, "Sleeves_tunic_armour_metal", "metal", 2, "fabric", 10),
            }
        });

        // The neck takes fabric 6 while the tunic and sleeves take 7, so fabric numbers inside one
        // entry may differ part by part. The leather parts all pass 4.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:armour:leather:firescale",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(12, "Armour_leather", "leather", 4),
                new CharacterDisplayFragment(4, "Tunic", "fabric", 7),
                new CharacterDisplayFragment(13, "Shoulders_medium_leather", "leather", 4),
                new CharacterDisplayFragment(14, "Neck", "fabric", 6),
                new CharacterDisplayFragment(15, "Sleeves_tunic_armour_leather", "leather", 4, "fabric", 7),
            }
        });

        // Spectral keeps one fabric number, 10, across tunic, neck and sleeves, and one leather
        // number, 8, across armour, shoulders and sleeves.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:armour:leather:spectral",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(12, "Armour_leather", "leather", 8),
                new CharacterDisplayFragment(4, "Tunic", "fabric", 10),
                new CharacterDisplayFragment(13, "Shoulders_large_leather", "leather", 8),
                new CharacterDisplayFragment(14, "Neck", "fabric", 10),
                new CharacterDisplayFragment(15, "Sleeves_tunic_armour_leather", "leather", 8, "fabric", 10),
            }
        });

        // An all-fabric set with no armour fragment. The tunic and "Sleeves_tunic" both pass 12,
        // the same number as the camillus hood.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:armour:camillus",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "Tunic", "fabric", 12),
                new CharacterDisplayFragment(15, "Sleeves_tunic", "fabric", 12),
            }
        });

        // "Tunic_sleeveless_long" appears only here. It is paired with separate "Sleeves_tunic" at
        // the same fabric 7.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:armour:cultus",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "Tunic_sleeveless_long", "fabric", 7),
                new CharacterDisplayFragment(15, "Sleeves_tunic", "fabric", 7),
            }
        });

        // Augur uses the long tunic with matching sleeves at fabric 10. Its head uses 7, so this
        // set's head and body do not share a fabric number.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:armour:augur",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "Tunic_long", "fabric", 10),
                new CharacterDisplayFragment(15, "Sleeves_tunic", "fabric", 10),
            }
        });

        // Flamines' sleeves use the four-argument "Sleeves_armour_leather" with leather only. The
        // sacrorum and pontifex entries instead use the six-argument
        // "Sleeves_tunic_armour_leather", which also carries the tunic fabric.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:armour:flamines",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "Tunic_long", "fabric", 0),
                new CharacterDisplayFragment(14, "Belt", "leather", 4),
                new CharacterDisplayFragment(14, "Neck", "fabric", 6),
                new CharacterDisplayFragment(13, "Shoulders_medium_leather", "leather", 4),
                new CharacterDisplayFragment(15, "Sleeves_armour_leather", "leather", 4),
            }
        });

        // The sleeves pass leather 6 and fabric 3, copying the belt and shoulder leather and the
        // tunic fabric. The neck alone takes fabric 10.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:armour:sacrorum",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "Tunic_long", "fabric", 3),
                new CharacterDisplayFragment(14, "Neck", "fabric", 10),
                new CharacterDisplayFragment(14, "Belt", "leather", 6),
                new CharacterDisplayFragment(13, "Shoulders_small_leather", "leather", 6),
                new CharacterDisplayFragment(15, "Sleeves_tunic_armour_leather", "leather", 6, "fabric", 3),
            }
        });

        // Pontifex ties its sleeves to fabric 1 (the tunic) and leather 8 (belt and shoulders),
        // while the neck passes fabric 7.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:armour:pontifex",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "Tunic_long", "fabric", 1),
                new CharacterDisplayFragment(14, "Neck", "fabric", 7),
                new CharacterDisplayFragment(14, "Belt", "leather", 8),
                new CharacterDisplayFragment(13, "Shoulders_medium_leather", "leather", 8),
                new CharacterDisplayFragment(15, "Sleeves_tunic_armour_leather", "leather", 8, "fabric", 1),
            }
        });

        // Feathers front at 18 and rear at 16 both pass "details" 10 around a fabric 13 hood. The
        // mercury head uses the same two feather parts with 5.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:feathered",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Hood_top_fabric", "fabric", 13),
                new CharacterDisplayFragment(18, "Feathers_front", "details", 10),
                new CharacterDisplayFragment(16, "Feathers_rear", "details", 10),
            }
        });

        // The feathered armour has no sleeve fragment. Its leather armour and small shoulders
        // share 6, and the tunic takes fabric 13 like the feathered hood.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:armour:feathered",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "Tunic", "fabric", 13),
                new CharacterDisplayFragment(12, "Armour_leather", "leather", 6),
                new CharacterDisplayFragment(13, "Shoulders_small_leather", "leather", 6),
            }
        });

        // Feathered pants pass leather 6, the same number as chitin pants and the leather parts of
        // the feathered armour.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:pants:feathered",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(5, "Pants_leather", "leather", 6),
            }
        });

        // The tectonic head reuses the standard helmet and fin, both at metal 0, which is also the
        // number the copper pants and head use.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:tectonic",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Helmet_standard", "metal", 0),
                new CharacterDisplayFragment(18, "Helmet_decoration_fin", "metal", 0),
            }
        });

        // The armour and shoulders pass leather 2 and the sleeves pass 9, while the tunic takes
        // fabric 12. Each part may carry its own number.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:armour:tectonic",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "Tunic_sleeveless", "fabric", 12),
                new CharacterDisplayFragment(12, "Armour_leather", "leather", 2),
                new CharacterDisplayFragment(13, "Shoulders_large_leather", "leather", 2),
                new CharacterDisplayFragment(15, "Sleeves_armour_leather", "leather", 9),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:pants:tectonic",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(6, "Shoes", "leather", 0),
            }
        });

        // The hood base at 16 is listed before the top at 17, both at leather 2. The written
        // order, not the first argument, sets their position in the array.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:adventurer",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(16, "Hood_base_leather", "leather", 2),
                new CharacterDisplayFragment(17, "Hood_top_leather", "leather", 2),
            }
        });

        // Three cloak Ids, this one, the berserker cloak and the dirty gray cloak, pass identical
        // values: "Cape_basic" with fabric 12.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:cloak:adventurer",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(7, "Cape_basic", "fabric", 12),
            }
        });

        // Adventurer shoes pass leather 2, matching the adventurer hood parts.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:shoes:adventurer",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(6, "Shoes", "leather", 2),
            }
        });

        // The murmillo decoration uses the two-argument form with no material pair. Its other uses
        // here pass "metal" 4 or 6. Two fragments also share 17 here: a fabric hood and metal
        // laurels.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:druid",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Hood_top_fabric", "fabric", 5),
                new CharacterDisplayFragment(17, "Laurels", "metal", 6),
                new CharacterDisplayFragment(18, "Helmet_decoration_murmillo"),
            }
        });

        // Druid armour has no 12, 13 or 15 fragment. Belt and neck both pass 14 with different
        // materials, leather 1 and fabric 11.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:armour:druid",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "Tunic_long", "fabric", 5),
                new CharacterDisplayFragment(14, "Belt", "leather", 1),
                new CharacterDisplayFragment(14, "Neck", "fabric", 11),
            }
        });

        // Druid shoes pass "Shoes" with leather 0, the same values as velites shoes.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:shoes:druid",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(6, "Shoes", "leather", 0),
            }
        });

        // "Wolf" is the only fragment and passes fabric 0. The bear and lion heads follow the same
        // single-part pattern.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:velites",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Wolf", "fabric", 0),
            }
        });

        // The tunic uses the two-argument form, so it carries no material pair and gets only what
        // that constructor sets. The belt passes leather 1.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:armour:velites",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "Tunic"),
                new CharacterDisplayFragment(14, "Belt", "leather", 1),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:shoes:velites",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(6, "Shoes", "leather", 0),
            }
        });

        // Like the other animal heads, this entry sets SpacTagsToHide with the shared array and
        // has one 17 fragment at fabric 0.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:bear",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Bear", "fabric", 0),
            }
        });

        // The bearserker armour is a single sleeveless tunic at fabric 12. There is no armour,
        // shoulder or sleeve fragment.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:armour:bearserker",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "Tunic_sleeveless", "fabric", 12),
            }
        });

        // The shoes use the two-argument form with no material pair, like the generic shoe entry
        // at the end of the list.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:shoes:bearserker",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(6, "Shoes"),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:cloak:berserker",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(7, "Cape_basic", "fabric", 12),
            }
        });

        // Hood top and base both pass fabric 6, the number the mechanicus tunic and sleeves use.
        // The metal front decoration is at 4.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:mechanicus",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Hood_top_fabric", "fabric", 6),
                new CharacterDisplayFragment(16, "Hood_base_fabric", "fabric", 6),
                new CharacterDisplayFragment(18, "Helmet_decoration_gladiatorfront", "metal", 4),
            }
        });

        // From here on, set Ids say "chest" and "legs" rather than "armour" and "pants". The first
        // arguments stay 4, 12 to 15 and 5 or 6, so the wording of the Id does not pick the
        // number.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:chest:mechanicus",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "Tunic_long", "fabric", 6),
                new CharacterDisplayFragment(14, "Belt", "leather", 0),
                new CharacterDisplayFragment(15, "Sleeves_tunic", "fabric", 6),
            }
        });

        // The mechanicus legs pass leather 9, the same values as the onager and pyroclast legs.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:legs:mechanicus",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(5, "Pants_leather", "leather", 9),
            }
        });

        // The cultist head puts the murmillo decoration at metal 6 over a fabric 7 hood, matching
        // the cultist tunic number.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:cultist",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Hood_top_fabric", "fabric", 7),
                new CharacterDisplayFragment(18, "Helmet_decoration_murmillo", "metal", 6),
            }
        });

        // The tunic and sleeves share fabric 7 and the belt takes leather 7, while the neck alone
        // passes fabric 5.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:chest:cultist",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "Tunic_long", "fabric", 7),
                new CharacterDisplayFragment(14, "Neck", "fabric", 5),
                new CharacterDisplayFragment(14, "Belt", "leather", 7),
                new CharacterDisplayFragment(15, "Sleeves_tunic", "fabric", 7),
            }
        });

        // The cultist legs pass leather 5. The fossor legs below use the same values.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:legs:cultist",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(5, "Pants_leather", "leather", 5),
            }
        });

        // The fossor head has no 17 fragment, only a neck at 14 and a decoration at 18, and it
        // sets no SpacTagsToHide.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:fossor",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(14, "Neck", "fabric", 5),
                new CharacterDisplayFragment(18, "Helmet_decoration_gladiatorfront", "metal", 6),
            }
        });

        // The fossor chest is a tunic at fabric 7 and a belt at leather 7. It has no armour,
        // shoulder or sleeve fragment.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:chest:fossor",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "Tunic", "fabric", 7),
                new CharacterDisplayFragment(14, "Belt", "leather", 7),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:legs:fossor",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(5, "Pants_leather", "leather", 5),
            }
        });

        // The helmet and murmillo piece pass metal 4, and the centurion piece passes "details" 5.
        // This mirrors the gold head, where that piece also uses the "details" list.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:vigiles_manium",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Helmet_standard", "metal", 4),
                new CharacterDisplayFragment(18, "Helmet_decoration_centurion", "details", 5),
                new CharacterDisplayFragment(18, "Helmet_decoration_murmillo", "metal", 4),
            }
        });

        // The sleeves use the six-argument-style part name but pass only a metal pair at 4, with
        // no fabric pair. In the copper-to-gold armours the same part also carries the tunic
        // fabric.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:chest:vigiles_manium",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(12, "Armour_metal", "metal", 4),
                new CharacterDisplayFragment(4, "Tunic_long", "fabric", 7),
                new CharacterDisplayFragment(13, "Shoulders_large_metal", "metal", 4),
                new CharacterDisplayFragment(15, "Sleeves_tunic_armour_metal", "metal", 4),
            }
        });

        // The vigiles legs pass "Pants_metal" with metal 4, the same number as the dark iron
        // pants, the vigiles armour and the basalt legs.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:legs:vigiles_manium",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(5, "Pants_metal", "metal", 4),
            }
        });

        // Graverobber hood top and base both pass leather 5, the number its leather armour uses.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:graverobber",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Hood_top_leather", "leather", 5),
                new CharacterDisplayFragment(16, "Hood_base_leather", "leather", 5),
            }
        });

        // The chest pairs a fabric 7 tunic with leather armour 5. It has no shoulder or sleeve
        // fragment.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:chest:graverobber",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "Tunic", "fabric", 7),
                new CharacterDisplayFragment(12, "Armour_leather", "leather", 5),
            }
        });

        // This legs entry passes 6 and "Shoes", the values shoe entries use, where most legs
        // entries pass 5 with a pants part. The Id does not decide the first argument.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:legs:graverobber",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(6, "Shoes", "leather", 5),
            }
        });

        // The head combines metal laurels at 4 with a fabric hood base at 2, and it leaves
        // SpacTagsToHide unset.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:mirage",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Laurels", "metal", 4),
                new CharacterDisplayFragment(16, "Hood_base_fabric", "fabric", 2),
            }
        });

        // The small leather shoulders and the leather sleeves share 6, over a sleeveless tunic at
        // fabric 2.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:chest:mirage",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "Tunic_sleeveless", "fabric", 2),
                new CharacterDisplayFragment(13, "Shoulders_small_leather", "leather", 6),
                new CharacterDisplayFragment(15, "Sleeves_armour_leather", "leather", 6),
            }
        });

        // Like the graverobber legs, this entry passes 6 with "Shoes", here at leather 6.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:legs:mirage",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(6, "Shoes", "leather", 6),
            }
        });

        // The scorpio head is a single leather hood top at 7, the number the scorpio armour and
        // shoes also use.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:scorpio",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Hood_top_leather", "leather", 7),
            }
        });

        // A sleeveless tunic at fabric 12 under leather armour at 7. No shoulder or sleeve
        // fragment is added.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:chest:scorpio",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "Tunic_sleeveless", "fabric", 12),
                new CharacterDisplayFragment(12, "Armour_leather", "leather", 7),
            }
        });

        // The scorpio legs use the shoe values 6 and "Shoes" with leather 7.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:legs:scorpio",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(6, "Shoes", "leather", 7),
            }
        });

        // The onager head holds a neck at 14 and laurels at 17 (metal 0). It sets no
        // SpacTagsToHide.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:onager",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(14, "Neck", "fabric", 6),
                new CharacterDisplayFragment(17, "Laurels", "metal", 0),
            }
        });

        // The onager chest is a single belt fragment at 14. It has no tunic, so this entry adds no
        // 4 fragment.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:chest:onager",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(14, "Belt", "leather", 4),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:legs:onager",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(5, "Pants_leather", "leather", 9),
            }
        });
        // Hood top and base share fabric 8, the crystalline tunic's number, and the metal fin
        // takes 2 like the crystalline armour.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:crystalline",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Hood_top_fabric", "fabric", 8),
                new CharacterDisplayFragment(18, "Helmet_decoration_fin", "metal", 2),
                new CharacterDisplayFragment(16, "Hood_base_fabric", "fabric", 8),
            }
        });

        // Crystalline uses "Sleeves_armour_metal" with metal 2 only. Its shoulders, "Armour_max"
        // and sleeves all share that number over a long tunic at fabric 8.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:chest:crystalline",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "Tunic_long", "fabric", 8),
                new CharacterDisplayFragment(13, "Shoulders_large_metal", "metal", 2),
                new CharacterDisplayFragment(12, "Armour_max", "metal", 2),
                new CharacterDisplayFragment(15, "Sleeves_armour_metal", "metal", 2),
            }
        });

        // The crystalline legs pass leather 6, the same values as the chitin and feathered pants.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:legs:crystalline",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(5, "Pants_leather", "leather", 6),
            }
        });

        // The pyroclast head has a decoration at 18 (metal 0) and a neck at 14 (fabric 6), but no
        // 17 fragment.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:pyroclast",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(18, "Helmet_decoration_gladiatorfront", "metal", 0),
                new CharacterDisplayFragment(14, "Neck", "fabric", 6),
            }
        });

        // The leather armour and large leather shoulders share 9, over a tunic at fabric 7.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:chest:pyroclast",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "Tunic", "fabric", 7),
                new CharacterDisplayFragment(12, "Armour_leather", "leather", 9),
                new CharacterDisplayFragment(13, "Shoulders_large_leather", "leather", 9),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:legs:pyroclast",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(5, "Pants_leather", "leather", 9),
            }
        });

        // The helmet, frontpiece and metal spike all pass metal 4, matching the basalt armour,
        // shoulders and legs.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:basalt",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Helmet_standard", "metal", 4),
                new CharacterDisplayFragment(18, "Helmet_decoration_frontpiece", "metal", 4),
                new CharacterDisplayFragment(18, "Helmet_decoration_spike", "metal", 4),
            }
        });

        // The belt takes leather 5 while the metal parts take 4, so one chest entry mixes two
        // material names with different numbers.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:chest:basalt",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "Tunic", "fabric", 7),
                new CharacterDisplayFragment(12, "Armour_metal", "metal", 4),
                new CharacterDisplayFragment(13, "Shoulders_large_metal", "metal", 4),
                new CharacterDisplayFragment(14, "Belt", "leather", 5),
            }
        });

        // The basalt legs pass "Pants_metal" with metal 4, identical to the vigiles legs.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:legs:basalt",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(5, "Pants_metal", "metal", 4),
            }
        });

        // The lion head is a single 17 fragment at fabric 0, built like the wolf and bear heads.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:lion",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Lion", "fabric", 0),
            }
        });

        // Despite the Id, this is a 7 cape fragment: "Cape_basic" at fabric 0, the same values as
        // the white cloak.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:physicians:robe",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(7, "Cape_basic", "fabric", 0),
            }
        });

        // The cape and cloak entries all pass 7 first, choosing "Cape_basic" or "Cape_stripe" and
        // a fabric number. Purple stripe uses 1, a number no basic cloak takes.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:cape:purple",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(7, "Cape_stripe", "fabric", 1),
            }
        });

        // The black stripe cape passes "Cape_stripe" with fabric 7, the same values as the black
        // striped cloak entries.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:cape:black",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(7, "Cape_stripe", "fabric", 7),
            }
        });

        // The striped and basic blue cloaks both use fabric 13, so the part name alone separates
        // them.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:cloak_blue_striped",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(7, "Cape_stripe", "fabric", 13),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:cloak_black_striped",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(7, "Cape_stripe", "fabric", 7),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:cloak_black_striped",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(7, "Cape_stripe", "fabric", 7),
            }
        });

        // Red striped and red basic both pass fabric 3. The striped and plain variants of each
        // colour share a number throughout this group.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:cloak_red_striped",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(7, "Cape_stripe", "fabric", 3),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:cloak_red",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(7, "Cape_basic", "fabric", 3),
            }
        });

        // Black basic passes fabric 7, the same number as the black striped entries and the black
        // stripe cape.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:cloak_black",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(7, "Cape_basic", "fabric", 7),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:cloak_blue",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(7, "Cape_basic", "fabric", 13),
            }
        });

        // The dirty gray cloak repeats the adventurer and berserker cloak values exactly:
        // "Cape_basic" with fabric 12.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:cloak_dirty_gray",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(7, "Cape_basic", "fabric", 12),
            }
        });

        // White uses fabric 0, the same values as the physicians' robe entry.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:cloak_white",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(7, "Cape_basic", "fabric", 0),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:cloak_white_striped",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(7, "Cape_stripe", "fabric", 0),
            }
        });

        // Brown basic and brown striped both pass fabric 11, and no other entry uses that number.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:cloak_brown",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(7, "Cape_basic", "fabric", 11),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:cloak_brown_striped",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(7, "Cape_stripe", "fabric", 11),
            }
        });

        // The root pants pass leather 7. No other pants entry takes that leather number.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:pants:root",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(5, "Pants_leather", "leather", 7),
            }
        });

        // The gold-numbered helmet at metal 5 carries feathers at 16 and 18 with "details" 5, the
        // same feather parts the feathered head uses at 10.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:mercury",
            SpacTagsToHide = no_head_spe,
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Helmet_standard", "metal", 5),
                new CharacterDisplayFragment(16, "Feathers_rear", "details", 5),
                new CharacterDisplayFragment(18, "Feathers_front", "details", 5),
            }
        });

        // The withered laurels pass metal 3, while the sacrorum laurels pass 5 and the onager
        // laurels 0. Only the number separates these laurel variants, and this entry leaves
        // SpacTagsToHide unset.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:head:withered_laurels",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(17, "Laurels", "metal", 3),
            }
        });

        // Shields pass 9 first with "weapon". Under "weapon", wood is 1, copper 2, bronze 3,
        // silver 4 and iron 5, an order unlike the "metal" list, where iron is 3 and silver 2.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:shield_wood",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(9, "Shield_small", "weapon", 1),
            }
        });

        // Copper shields pass weapon 2, matching the copper sword, spear, bow, javelin, crossbow,
        // hammer, dagger and arrow.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:shield_copper",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(9, "Shield_small", "weapon", 2),
            }
        });

        // Bronze passes weapon 3 across every bronze weapon and shield in this list.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:shield_bronze",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(9, "Shield_small", "weapon", 3),
            }
        });

        // Iron is weapon 5 for shields and every other iron weapon, but metal 3 for iron armour
        // pieces.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:shield_iron",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(9, "Shield_small", "weapon", 5),
            }
        });

        // Silver is weapon 4 here and in every silver weapon, and it is added after iron, so list
        // order runs 5 then 4.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:shield_silver",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(9, "Shield_small", "weapon", 4),
            }
        });

        // A square shield at weapon 6, the number the dark iron arrow and javelin, the shovel and
        // the cultist dagger also use.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:eternal_watch",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(9, "Shield_square", "weapon", 6),
            }
        });

        // A round shield at weapon 8. The green arrow and javelin and the scorpio bow use the same
        // number.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:medusa_shield",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(9, "Shield_round", "weapon", 8),
            }
        });

        // Swords pass 8 first. Flint swords take weapon 1, the lowest tier number used for swords,
        // spears, hammers, daggers, javelins and arrows.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:flint_sword",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Sword", "weapon", 1),
            }
        });

        // The copper sword passes weapon 2, one step above flint.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:copper_sword",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Sword", "weapon", 2),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:bronze_sword",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Sword", "weapon", 3),
            }
        });

        // The iron sword passes weapon 5, which sits above silver's 4 in the "weapon" list.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:iron_sword",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Sword", "weapon", 5),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:silver_sword",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Sword", "weapon", 4),
            }
        });

        // "Sword_leaf" appears twice, here at weapon 9 and for the mechanicus sword at 2. The
        // number picks the variant.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:sword:feathered",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Sword_leaf", "weapon", 9),
            }
        });

        // The long sword appears only here, at weapon 7, the number the gold javelin also uses.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:sword:light_reaver",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Sword_long", "weapon", 7),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:sword:mechanicus",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Sword_leaf", "weapon", 2),
            }
        });

        // Spears follow the same first argument and tier numbers as swords, flint 1 through iron
        // 5, with only the part name changed.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:spear_flint",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Spear", "weapon", 1),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:spear_copper",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Spear", "weapon", 2),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:spear_bronze",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Spear", "weapon", 3),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:spear_iron",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Spear", "weapon", 5),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:spear_silver",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Spear", "weapon", 4),
            }
        });

        // Bows start at weapon 0 for wood and 1 for leather. Crossbows follow the same pattern,
        // while swords and shields start at 1.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:bow_wood",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Bow", "weapon", 0),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:bow_leather",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Bow", "weapon", 1),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:bow_copper",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Bow", "weapon", 2),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:bow_bronze",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Bow", "weapon", 3),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:bow_iron",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Bow", "weapon", 5),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:bow_silver",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Bow", "weapon", 4),
            }
        });

        // Two fragments at 8, the bow and its arrow, share weapon 8. An entry may place two weapon
        // parts under one first argument.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:bow_scorpio",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Bow", "weapon", 8),
                new CharacterDisplayFragment(8, "Bow_arrow", "weapon", 8),
            }
        });

        // Javelins pass 11 first, not the 8 used for most hand weapons, and crossbows below share
        // that 11.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:javelin:flint",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(11, "javelin", "weapon", 1),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:javelin:copper",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(11, "javelin", "weapon", 2),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:javelin:bronze",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(11, "javelin", "weapon", 3),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:javelin:iron",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(11, "javelin", "weapon", 5),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:javelin:silver",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(11, "javelin", "weapon", 4),
            }
        });

        // The gold javelin passes weapon 7, whereas gold armour pieces pass metal 5. The two
        // material names number gold differently.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:javelin:gold",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(11, "javelin", "weapon", 7),
            }
        });

        // Green 8 and blue 9 extend the javelin numbers past silver's 4, and the arrows use the
        // same 8 and 9.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:javelin:green",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(11, "javelin", "weapon", 8),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:javelin:blue",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(11, "javelin", "weapon", 9),
            }
        });

        // Dark iron is added last but passes weapon 6, between iron 5 and gold 7.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:javelin:dark_iron",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(11, "javelin", "weapon", 6),
            }
        });

        // Crossbows pass 11 and start at wood 0, mirroring the bow numbers.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:crossbow_wood",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(11, "Crossbow", "weapon", 0),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:crossbow_leather",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(11, "Crossbow", "weapon", 1),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:crossbow_copper",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(11, "Crossbow", "weapon", 2),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:crossbow_bronze",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(11, "Crossbow", "weapon", 3),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:crossbow_iron",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(11, "Crossbow", "weapon", 5),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:crossbow_silver",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(11, "Crossbow", "weapon", 4),
            }
        });

        // Sledgehammers pass 8 with "Hammer", using the standard flint 1 to iron 5 weapon numbers.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:sledgehammer_flint",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Hammer", "weapon", 1),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:sledgehammer_copper",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Hammer", "weapon", 2),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:sledgehammer_bronze",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Hammer", "weapon", 3),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:sledgehammer_iron",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Hammer", "weapon", 5),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:sledgehammer_silver",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Hammer", "weapon", 4),
            }
        });

        // The shovel uses "Hammer_axe" at weapon 6, the only entry with that part.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:gravedigger_shovel",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Hammer_axe", "weapon", 6),
            }
        });

        // Daggers follow the same 1 to 5 weapon tiers at first argument 8.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:dagger_flint",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Dagger", "weapon", 1),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:dagger_copper",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Dagger", "weapon", 2),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:dagger_bronze",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Dagger", "weapon", 3),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:dagger_iron",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Dagger", "weapon", 5),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:dagger_silver",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Dagger", "weapon", 4),
            }
        });

        // The cultist dagger reuses the dagger part at weapon 6, above the iron tier.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:dagger:cultist",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Dagger", "weapon", 6),
            }
        });

        // The Id and the part name are separate strings, "caestus" and "Cestus", and need not
        // agree. Only the number, 1 here and 2 for the bearserker entry, separates the two.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:caestus_improvised",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Cestus", "weapon", 1),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:caestus_bearserker",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "Cestus", "weapon", 2),
            }
        });

        // Arrow entries place "bow_arrow" at 8 with the same weapon tier numbers. Silver is added
        // before iron, though iron's 5 is higher.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:arrow:flint",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "bow_arrow", "weapon", 1),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:arrow:copper",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "bow_arrow", "weapon", 2),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:arrow:bronze",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "bow_arrow", "weapon", 3),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:arrow:silver",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "bow_arrow", "weapon", 4),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:arrow:iron",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "bow_arrow", "weapon", 5),
            }
        });

        // The dark iron arrow passes weapon 6, the same as the dark iron javelin, so these two
        // tier numbers agree.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:arrow:darkiron",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "bow_arrow", "weapon", 6),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:arrow:green",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "bow_arrow", "weapon", 8),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:arrow:blue",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(8, "bow_arrow", "weapon", 9),
            }
        });

        // The plain tunic entries all pass 4 first with "fabric". They vary only in the tunic part
        // name and the fabric number, here 4.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:tunic_1",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "tunic", "fabric", 4),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:tunic_2",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "tunic", "fabric", 7),
            }
        });

        // A sleeveless tunic at fabric 2, the same values the chitin armour and mirage chest use
        // for their tunic.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:tunic_3",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "tunic_sleeveless", "fabric", 2),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:tunic_4",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "tunic", "fabric", 6),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:tunic_5",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "tunic", "fabric", 5),
            }
        });

        // A long tunic at fabric 10, the same values as the augur armour's tunic.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:tunic_6",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "tunic_long", "fabric", 10),
            }
        });

        // The belt uses the two-argument form with no material pair, unlike the belts in tunic_10
        // and tunic_11, which pass leather 0.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:tunic_7",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "tunic", "fabric", 3),
                new CharacterDisplayFragment(14, "belt"),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:tunic_8",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "tunic", "fabric", 12),
            }
        });

        display.Add(new CharacterDisplayData() {
            Id = "cdd:tunic_9",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "tunic_sleeveless", "fabric", 0),
            }
        });

        // The tunic and belt both take 0, one fabric and one leather, so each part picks its
        // number independently.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:tunic_10",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "Tunic", "fabric", 0),
                new CharacterDisplayFragment(14, "Belt", "leather", 0)
            }
        });

        // Identical to tunic_10 except for the tunic's fabric 10.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:tunic_11",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(4, "Tunic", "fabric", 10),
                new CharacterDisplayFragment(14, "Belt", "leather", 0)
            }
        });

        // A generic shoe entry in the two-argument form with no material pair, like the bearserker
        // shoes.
        display.Add(new CharacterDisplayData() {
            Id = "cdd:shoes",
            Fragments = new CharacterDisplayFragment[] {
                new CharacterDisplayFragment(6, "shoes"),
            }
        });

        // The list is only ever held in this local variable, so once it is returned the caller
        // holds the sole reference.
        return display;
    }
}
