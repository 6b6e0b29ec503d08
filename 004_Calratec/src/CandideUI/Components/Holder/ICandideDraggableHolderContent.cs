using Calratec.CandideUI.Helpers;
using DorleZa.Shared.Graphics;

namespace Calratec.CandideUI.Components.Holder;

public interface ICandideDraggableHolderContent
{
    CandideHolderContentType ContentType { get; }
    IconData IconData { get; }
    CandideHolderBase Parent { get; }
    /// <summary>
    /// This event will be called when the content is dropped
    /// onto the provided holder. 
    /// Return true to allow the originating holder to consume the provided holder's content.
    /// </summary>
    bool OnDroppedOnHolder(CandideHolderBase holder);
    /// <summary>
    /// This event will be called when the content is dropped change its position4
    /// Return true to allow the originating holder to consume the provided holder's content.
    /// </summary>
    bool OnDropped();
    string GetStackInfo();
}
