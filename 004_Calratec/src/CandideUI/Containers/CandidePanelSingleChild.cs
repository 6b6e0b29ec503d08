/*
 * Declares a single-child container that adds nothing to its base.
 */
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Containers
{
    public class CandidePanelSingleChild : CandideUiContainerSingleItem
    {
    }
}
