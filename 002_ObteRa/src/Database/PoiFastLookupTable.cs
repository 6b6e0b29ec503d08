/*
 * Indexes point-of-interest data for weighted random picks. Build files each PoiData under every
 * one of its biome ids, then its size, then its location type, into a PoiRandomList. That list
 * splits entries by difficulty, with key -1 for pois that carry only a single Weight. GetRandomPoi
 * walks the same three levels and passes the difficulty and forbidden tags down to a sublist,
 * whose roll skips pois with a forbidden Tag.
 */
using ObteRa.Models;
using DorleZa.Shared.Helpers;

namespace ObteRa.Database;

public class PoiFastLookupTable
{
    /// <summary>
    /// Only Build fills these three nested levels. An inner map exists only once a poi has been
    /// filed under it.
    /// </summary>
    public readonly Dictionary<string, Dictionary<PoiSize, Dictionary<PoiLocationType, PoiRandomList>>>
        BiomeIdToSizeToTypeToPoiTableLookup = [];
    
    /// <summary>
    /// For every biome, there is a sublist containing lists with pois, which are sorted by poi size, then the location type. finally, there is a weighted list for each difficulty. Also a "all difficulties"
    /// list is needed.
    /// </summary>
    public void Build(Dictionary<string, Models.PoiData> data)
    {
        // Nothing is cleared first, so calling Build again files every poi a second time and adds
        // its weight again.
        foreach (PoiData poi in data.Values)
        {
            // A poi listed under several biomes is added to the chain of each biome, and every
            // chain shares the same PoiData object.
            foreach (var biome in poi.BiomeIds)
            {
                Dictionary<PoiSize, Dictionary<PoiLocationType, PoiRandomList>>? biomeSizeList =
                    BiomeIdToSizeToTypeToPoiTableLookup.GetValueOrDefault(biome);
                if (biomeSizeList == null)
                {
                    biomeSizeList = [];
                    BiomeIdToSizeToTypeToPoiTableLookup[biome] = biomeSizeList;
                }

                if (!biomeSizeList.TryGetValue(poi.Size, out var typeToPoiRandomList))
                {
                    typeToPoiRandomList = new();
                    biomeSizeList[poi.Size] = typeToPoiRandomList;
                }

                if (!typeToPoiRandomList.TryGetValue(poi.PoiLocationType, out var poiRandomList))
                {
                    poiRandomList = new();
                    typeToPoiRandomList[poi.PoiLocationType] = poiRandomList;
                }
                
                poiRandomList.Add(poi);
            }
        }
    }

    /// <summary>
    /// Weighted lists for one biome, size and location type, keyed by difficulty. Key -1 holds the
    /// list that applies to every difficulty.
    /// </summary>
    public class PoiRandomList
    {
        private readonly Dictionary<int, PoiRandomListSubList> _difficultyLists = new();

        public void Add(PoiData poi)
        {
            // A poi with DifficultyWeights goes only into those difficulties, and its Weight is
            // ignored. Without them it lands in the -1 list, but only when Weight is positive.
            if (poi.DifficultyWeights != null)
            {
                foreach (var (difficulty, weight) in poi.DifficultyWeights)
                {
                    AddToDifficulty(poi, difficulty, weight);
                }
            }
            else if (poi.Weight > 0)
            {
                AddToDifficulty(poi, -1, poi.Weight);
            }
        }

        private void AddToDifficulty(PoiData poi, int difficulty, float weight)
        {
            if (!_difficultyLists.TryGetValue(difficulty, out var list))
            {
                list = new PoiRandomListSubList();
                _difficultyLists[difficulty] = list;
            }

            list.Add(weight, poi);
        }
    
        /// <summary>
        /// Returns null when neither the list for the requested difficulty nor the -1 list exists,
        /// or when the sublist roll finds no entry. A negative difficulty, or one with no list,
        /// goes straight to the -1 list.
        /// </summary>
        public PoiData? GetRandomPoi(Random random, int difficulty, HashSet<string> forbiddenTags)
        {
            if (difficulty >= 0 && _difficultyLists.TryGetValue(difficulty, out var list))
            {
                var weight = list.GetWeightSum(forbiddenTags);
                // When both lists exist, one is chosen first, with odds set by the two lists'
                // weight sums without forbidden entries, or their stored WeightSum values when
                // both of those are zero. For example, sums of 6 for all difficulties and 2 for
                // this difficulty give a 75% chance of the -1 list.
                if (_difficultyLists.TryGetValue(-1, out var allDifficultiesList))
                {
                    var allDiffWeight = allDifficultiesList.GetWeightSum(forbiddenTags);
                    var useAllowed = allDiffWeight + weight > 0;
                    var allOdds = useAllowed ? allDiffWeight : allDifficultiesList.WeightSum;
                    var specificOdds = useAllowed ? weight : list.WeightSum;
                    var randomDiffRoll = RandomHelper.NextFloat(random, 0f, allOdds + specificOdds);
                    if (randomDiffRoll < allOdds)
                    {
                        list = allDifficultiesList;
                        weight = allDiffWeight;
                    }
                }
                // When the filtered sum of the chosen list is zero, weight is 0 here and the
                // sublist falls back to an unfiltered pick, so a poi with a forbidden Tag can be
                // returned.
                return list.GetRandomPoi(random, forbiddenTags, weight);
            }
        
            // If no specific difficulty exists, fall back to the "all difficulties" list.
            if (_difficultyLists.TryGetValue(-1, out var fallbackList))
            {
                var weight = fallbackList.GetWeightSum(forbiddenTags);
                return fallbackList.GetRandomPoi(random, forbiddenTags, weight);
            }

            return null;
        }

        /// <summary>
        /// Entries for one difficulty in insertion order, with WeightSum kept as the running total
        /// of their weights.
        /// </summary>
        private class PoiRandomListSubList
        {
            public readonly List<(PoiData Poi, float Weight)> WeightedList = new();
            public float WeightSum;
        
            public void Add(float weight, PoiData poi)
            {
                // Zero or negative weights are dropped, so every stored entry has a positive
                // weight and WeightSum is their sum.
                if (weight <= 0)
                    return;
            
                WeightSum += weight;
                WeightedList.Add((poi, weight));
            }
        
            public PoiData? GetRandomPoi(Random random)
            {
                // Rolls in [0, WeightSum) and subtracts weights in order until the roll goes below
                // zero. With weights 1 and 3, a roll of 2.5 passes the first entry with 1.5 left
                // and returns the second.
                var randomNum = random.NextSingle() * WeightSum;
                foreach (var weightNode in WeightedList)
                {
                    var poi = weightNode.Poi;
                    var weight = weightNode.Weight;
                    randomNum -= weight;
                    if (randomNum < 0)
                        return poi;
                }

                // Reached for an empty list, where WeightSum is 0 and nothing is subtracted.
                return null;
            }
        
            /// <summary>
            /// Total weight of the entries whose Tag is not in forbiddenTags; pois with a null Tag
            /// always count. Weights 2, 1 and 3 with the first one forbidden give 6 - 2 = 4.
            /// </summary>
            public float GetWeightSum(HashSet<string> forbiddenTags)
            {
                var weight = WeightSum;
                foreach (var weightNode in WeightedList)
                {
                    var poi = weightNode.Poi;
                    var entryWeight = weightNode.Weight;
                    if (poi.Tag != null && forbiddenTags.Contains(poi.Tag))
                        weight -= entryWeight;
                }
                return weight;
            }
            
            /// <summary>
            /// listWeightSum is expected to be GetWeightSum of this list for the same
            /// forbiddenTags, so that the roll spans only the allowed entries.
            /// </summary>
            public PoiData? GetRandomPoi(Random random, HashSet<string> forbiddenTags, float listWeightSum)
            {
                if (listWeightSum <= 0)
                {
                    // Fall back to unfiltered lookup.
                    return GetRandomPoi(random);
                }

                // With entries A of weight 2 (forbidden), B of weight 1 and C of weight 3,
                // listWeightSum is 4. A roll of 2 skips A, leaves 1 after B, and goes below zero
                // at C, so C is returned.
                var randomNum = random.NextSingle() * listWeightSum;
                foreach (var weightNode in WeightedList)
                {
                    var poi = weightNode.Poi;
                    var weight = weightNode.Weight;
                    if (poi.Tag != null && forbiddenTags.Contains(poi.Tag))
                        continue;
                    
                    randomNum -= weight;
                    if (randomNum < 0)
                        return poi;
                }

                return null;
            }
        }
    }
    
    /// <summary>
    /// Returns null as soon as the biome, size or location type has no entry, without trying other
    /// sizes or types.
    /// </summary>
    public PoiData? GetRandomPoi(string biomeId, int difficulty, PoiSize size, Random random, PoiLocationType type, HashSet<string> forbiddenTags)
    {
        if (!BiomeIdToSizeToTypeToPoiTableLookup.TryGetValue(biomeId, out var biomeSizeList))
            return null;
        if (!biomeSizeList.TryGetValue(size, out var typeToPoiRandomList))
            return null;
        if(!typeToPoiRandomList.TryGetValue(type, out var poiRandomList))
            return null;
        return poiRandomList.GetRandomPoi(random, difficulty, forbiddenTags);
    }

    public PoiData? GetRandomPoiAnyDifficulty(string biomeId, PoiSize size, Random random, PoiLocationType type)
    {
        return null;
    }
}
