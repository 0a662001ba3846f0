/*
 * Carries the title, text and type that a toast notification is shown with.
 */
using System;

namespace Rallanix.Views.Template
{
    public class ToastMessage
    {
        public string Title { get; set; }
        public string Message { get; set; }
        public ToastModal.Type Type { get; set; }
    }
}
