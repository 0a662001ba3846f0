/*
 * Makes a rounded button that starts disabled and turns itself on once every entry in its
 * Conditions dictionary reports IsValid as true. Assigning Conditions builds one MultiTrigger. It
 * holds one BindingCondition per entry, bound to that entry's IsValid, and a setter that enables
 * the button. A MultiTrigger fires only when all of its conditions match, so one invalid entry
 * keeps the button disabled.
 */
using Rallanix.Model.Entry;
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace Rallanix.Control
{
    public class FormButtonSubmit : RoundedButton
    {
        public FormButtonSubmit()
        {
            // The button stays disabled until the trigger built in ConditionsPropertyChanged
            // fires.
            IsEnabled = false;
        }
        public Dictionary<string, BaseEntry> Conditions
        {
            get { return (Dictionary<string, BaseEntry>)GetValue(ConditionsProperty); }
            set { SetValue(ConditionsProperty, value); }
        }
        public static BindableProperty ConditionsProperty = BindableProperty.Create("Conditions", typeof(Dictionary<string, BaseEntry>), typeof(FormButtonSubmit), null, BindingMode.OneWay, null, ConditionsPropertyChanged);
        private static void ConditionsPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (FormButtonSubmit)bindable;
            var conditions = (Dictionary<string, BaseEntry>)newValue;
            var trigger = new MultiTrigger(typeof(Button));
            // Only the dictionary values are used. For example, with two entries the button
            // enables only while both IsValid values are true, and it disables again as soon as
            // either one turns false.
            foreach (var item in conditions)
            {
                var bindingCondition = new BindingCondition()
                {
                    Value = true,
                    Binding = new Binding()
                    {
                        Source = item.Value,
                        Path = "IsValid"
                    },
                };
                trigger.Conditions.Add(bindingCondition);
            }
            trigger.Setters.Add(new Setter
            {
                Property = Button.IsEnabledProperty,
                Value = true
            });
            view.Triggers.Add(trigger);
        }
    }
}
