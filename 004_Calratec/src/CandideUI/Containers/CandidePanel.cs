/*
 * Lays children on top of each other. Each visible child is measured against the full available
 * size and arranged into the panel's whole area. Hidden children take no part in either pass.
 */
using Microsoft.Xna.Framework;

namespace Calratec.CandideUI.Containers
{
    public class CandidePanel : CandideUiContainerMultipleItems
    {
        private void LayoutControl(CandideUiElement control)
        {
            control.Arrange(ActualBounds);
        }

        protected override Vector2 InternalMeasure(Vector2 availableSize)
        {
            Vector2 newSize = Vector2.Zero;

            // Keeps track of the maximun size of a control
            foreach (CandideUiElement control in Children)
            {
                if(!control.Visible) continue;

                Vector2 controlSize = control.Measure(availableSize);

                // Width and height are maximised separately: children of 100x20 and 50x80 give
                // 100x80.
                if (controlSize.X > newSize.X)
                {
                    newSize.X = controlSize.X;
                }
                if (controlSize.Y > newSize.Y)
                {
                    newSize.Y = controlSize.Y;
                }
            }

            return newSize;
        }

        public override void InternalArrange()
        {
            foreach (CandideUiElement control in Children)
            {
                if(!control.Visible) continue;
                
                LayoutControl(control);
            }
        }

    }
}
