/*
 * Holds the state a form field shares with its view: label, placeholder, description, mask, the
 * entered text, and the validation flag and message. Each setter stores the value and raises
 * PropertyChanged, even when the value has not changed. Validate derives IsValid from Required and
 * Value, then sets Message and ShowRequired for the view. Subclasses declare their own Validate
 * with new rather than override, so a call through a BaseEntry reference runs this version.
 */
using Rallanix.Common;
using Rallanix.Resx;
using Rallanix.ViewModels;
using System;

namespace Rallanix.Model.Entry
{
    public class BaseEntry : BaseNotificationChangedModel
    {
        private string _label;
        public string Label
        {
            get => _label;
            set
            {
                _label = value;
                OnPropertyChanged("Label");
            }
        }
        private string _placeholder;
        public string Placeholder
        {
            get => _placeholder;
            set
            {
                _placeholder = value;
                OnPropertyChanged("Placeholder");
            }
        }
        private string _description;
        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                OnPropertyChanged("Description");
            }
        }

        /// <summary>
        /// Starts false, so a required field reads as invalid until Validate runs or Required is
        /// set to false.
        /// </summary>
        private bool _isValid = false;
        public bool IsValid
        {
            get => _isValid;
            set
            {
                _isValid = value;
                OnPropertyChanged("IsValid");
            }
        }
        private string _text;
        /// <summary>
        /// Backed by _text; DateEntry and BooleanEntry declare their own Value, which hides this
        /// string one.
        /// </summary>
        public string Value
        {
            get => _text;
            set
            {
                _text = value;
                OnPropertyChanged("Value");
            }
        }
        /// <summary>
        /// Setting Required to false also forces IsValid to true; setting it back to true leaves
        /// IsValid unchanged until the next Validate.
        /// </summary>
        private bool _required = true;
        public bool Required
        {
            get => _required;
            set
            {
                _required = value;
                if(!_required) IsValid = true;
                OnPropertyChanged("Required");
            }
        }
        private bool showLabel = true;
        public bool ShowLabel
        {
            get => showLabel;
            set
            {
                showLabel = value;
                OnPropertyChanged("ShowLabel");
            }
        }

        private bool _showRequired = false;
        public bool ShowRequired
        {
            get => _showRequired;
            set
            {
                _showRequired = value;
                OnPropertyChanged("ShowRequired");
            }
        }

        private string _message;
        public string Message
        {
            get => _message;
            set
            {
                _message = value;
                OnPropertyChanged("Message");
            }
        }

        private string _mask;
        public string Mask
        {
            get => _mask;
            set
            {
                _mask = value;
                OnPropertyChanged("Mask");
            }
        }

        public BaseEntry()
        {
             
        }
        
        public bool Validate()
        {
            // Optional fields always pass. Required ones need at least one non-whitespace
            // character, so null, "" and "   " fail while " a " passes.
            IsValid = !Required || (Value != null && Value.Trim() != "");
            // Message gets the required-field text even when the field is valid; ShowRequired is
            // what marks the error.
            Message = AppResources.RequiredMessage;
            ShowRequired = !IsValid;
            return IsValid;
        }
    }
}
