using Calratec.GameModels.Services;
using Microsoft.Xna.Framework;
using ObteRa.MessageModels.Entities;
using Shared.Entity.Base;
using Shared.Helpers;

namespace Calratec.Entities.Controllers.Legacy;

/// <summary>
/// A bucket: what it holds (nothing, or an amount of a resource such as water or clay) lives in
/// its parameters, which the server keeps; the client reads them back when they change and shows
/// an empty or a filled bucket.
/// </summary>
public class BucketController : AbstractController
{
    public BucketEntityHelperShared.BucketContentType Content;
    public string ResourceId = "";
    public int Amount;

    private string? _readContent;

    public override void EntityInitialize()
    {
        ReadContent();
    }

    public override void Update(GameTime gameTime)
    {
        base.Update(gameTime);
        if (Parameters.GetString(BucketEntityHelperShared.TypeParameterName) != _readContent) ReadContent();
    }

    /// <summary>
    /// Fills the bucket with amount of the resource (or empties it), at once here; sendToServer
    /// asks the server to keep it.
    /// </summary>
    public void SetContentType(BucketEntityHelperShared.BucketContentType content, string resourceId, int amount = 1, bool sendToServer = true)
    {
        Parameters.Set(BucketEntityHelperShared.TypeParameterName, content);
        Parameters.Set(BucketEntityHelperShared.ResourceIdParameterKey, resourceId);
        Parameters.Set(BucketEntityHelperShared.AmountParameterKey, amount);
        ReadContent();

        if (!sendToServer) return;

        EntityService.SendGetSetBucketContent(new GetSetBucketContentRequest
        {
            EntityId = Entity.Id,
            Parameters = new Dictionary<string, string>
            {
                { BucketEntityHelperShared.TypeParameterName, content.ToString() },
                { BucketEntityHelperShared.ResourceIdParameterKey, resourceId },
                { BucketEntityHelperShared.AmountParameterKey, amount.ToString() },
            }
        }, _ => { }, null);
    }

    public void Empty()
    {
        SetContentType(BucketEntityHelperShared.BucketContentType.Empty, "", 0);
    }

    private void ReadContent()
    {
        _readContent = Parameters.GetString(BucketEntityHelperShared.TypeParameterName);
        Content = Parameters.GetEnum(BucketEntityHelperShared.TypeParameterName, BucketEntityHelperShared.BucketContentType.Empty);
        ResourceId = Parameters.GetString(BucketEntityHelperShared.ResourceIdParameterKey) ?? "";
        Amount = Parameters.GetInt(BucketEntityHelperShared.AmountParameterKey);
        Entity.Frame = Content == BucketEntityHelperShared.BucketContentType.Empty ? 0 : 1;
    }
}
