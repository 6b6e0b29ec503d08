/*
 * Describes one kind of item: its id, name, description, icon, stack limit, a uniqueness flag and
 * an optional tier, all set through the constructor.
 */
using DorleZa.Shared.JsonSerialization;

namespace DorleZa.Shared.Models.Items
{
    public class ItemDataModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Icon { get; set; }
        public int MaxStackSize { get; set; }
        public bool Unique { get; set; }
        /// <summary>
        /// Tier is nullable, so an item with no tier is different from one with tier 0.
        /// </summary>
        public int? Tier { get; set; }

        /// <summary>
        /// For Name "Sword" and Id "sword" this returns Item data: 'Sword' Id: 'sword'.
        /// </summary>
        public override string ToString()
        {
            return $"Item data: '{Name}' Id: '{Id}'";
        }

        public ItemDataModel(string id, string name, string description, string icon, int maxStackSize, bool unique, int? tier)
        {
            Id = id;
            Name = name;
            Description = description;
            Icon = icon;
            MaxStackSize = maxStackSize;
            Unique = unique;
            Tier = tier;
        }
    }
}
