/*
 * Makes a transparent button that acts as a link and gives visual feedback through opacity. The
 * constructor registers a "ButtonStates" visual state group with a Normal state at full opacity
 * and a Pressed state at half opacity. The VisualStateManager switches between these states while
 * the button is pressed and released.
 */
using Xamarin.Forms;

namespace Rallanix.Control
{
    public class LinkButton : Button
    {
        public LinkButton()
        {
            BackgroundColor = Color.Transparent;
            // With a transparent background and border, only the text is visible.
            BorderColor = Color.Transparent;
            //Register Custom States for the Button
            VisualStateGroup visualStateGroup = new VisualStateGroup();
            visualStateGroup.Name = "ButtonStates";

            // Normal State visual state
            VisualState normalState = new VisualState();
            normalState.Name = "Normal";
            normalState.Setters.Add(new Setter
            {
                Property = VisualElement.OpacityProperty,
                Value = 1
            });

            // Pressed state visual state
            VisualState pressedState = new VisualState();
            pressedState.Name = "Pressed";
            pressedState.Setters.Add(new Setter
            {
                Property = VisualElement.OpacityProperty,
                Value = 0.5
            });

            // Add the two states to the StateGroup object
            visualStateGroup.States.Add(normalState);
            visualStateGroup.States.Add(pressedState);
            // The states take effect only once the group is added to this button's visual state
            // groups.
            VisualStateManager.GetVisualStateGroups(this).Add(visualStateGroup);

        }
    }
}
