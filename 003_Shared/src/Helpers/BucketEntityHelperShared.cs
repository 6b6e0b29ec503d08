/*
 * Defines the parameter keys and defaults that record what a bucket holds, and the construction
 * materials a bucket needs. DefaultParameters and GetNewDefaultConstructionMaterials each build a
 * new object on every read, so a caller may change the result without affecting later reads.
 */
using System.Collections.Generic;
using Shared.Models.Construction;
using Shared.Models.Items;

namespace Shared.Helpers
{
    public static class BucketEntityHelperShared
    {
        // Shared
        public const string TypeParameterName = "bucket_content_type";
        public enum BucketContentType
        {
            Empty,
            Resource,
            // The same values under the names that the client uses.
            Nothing = Empty,
            /// <summary>
            /// Because these aliases share the underlying value, Water, Fluid and FilledWater
            /// compare equal to Resource, and Nothing compares equal to Empty.
            /// </summary>
            Water = Resource,
            Fluid = Resource,
            FilledWater = Resource
        }
        
        // Resource
        public const string ResourceIdParameterKey = "bucket_content_resource_id";
        public const string AmountParameterKey = "bucket_content_amount";
        
        public static Dictionary<string, string> DefaultParameters =>
            new()
            {
                {TypeParameterName, BucketContentType.Empty.ToString()},
                {ResourceIdParameterKey, ""},
                {AmountParameterKey, "0"}
            };
        
        public static ConstructionMaterialsAggregate GetNewDefaultConstructionMaterials =>
            new()
            {
                MaterialAmounts = new Dictionary<string, int>
                {
                    {"resource:bucket", 1}
                }
            };
    }
}
