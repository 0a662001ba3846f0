/*
 * A numeric stepper view where tapping minus or plus lowers or raises Counter by one, kept within
 * MinValue and MaxValue. Its bindable properties push the counter text, border color and text
 * color onto named elements declared in the view's XAML. Counter binds two-way by default, so each
 * tap also writes back to its bound source.
 */
using Xamarin.Forms;

namespace Rallanix.Control
{
    public partial class CustomStepper : ContentView
    {
        /// <summary>
        /// Two-way by default, so taps update a bound view-model value without the binding naming a
        /// mode.
        /// </summary>
        public static BindableProperty CounterProperty = BindableProperty.Create(
        propertyName: "Counter",
        returnType: typeof(int),
        declaringType: typeof(CustomStepper),
            defaultBindingMode: BindingMode.TwoWay,
            propertyChanged: CounterPropertyChanged);
        public int Counter
        {
            get { return (int)GetValue(CounterProperty); }
            set { SetValue(CounterProperty, value); }
        }

        /// <summary>
        /// Runs when Counter's value changes, whether from a tap or from the binding source, and
        /// keeps CounterLabel showing the current number.
        /// </summary>
        static void CounterPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (CustomStepper)bindable;
            control.Counter = (int) newValue;
            control.CounterLabel.Text = newValue.ToString();
        }
     

        /// <summary>
        /// No default value is given, so MaxValue starts at 0 and plus taps do nothing until it is
        /// set.
        /// </summary>
        public static BindableProperty MaxValueProperty = BindableProperty.Create(
        propertyName: "MaxValue",
        returnType: typeof(int),
        declaringType: typeof(CustomStepper),
            propertyChanged: MaxValuePropertyChanged);

        public int MaxValue
        {
            get { return (int)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }
        static void MaxValuePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (CustomStepper)bindable;
        }

        /// <summary>
        /// A plain property rather than a bindable one, so XAML can set it as a literal but cannot
        /// bind it.
        /// </summary>
        public int MinValue { get; set; } = 0;

        public CustomStepper()
        {            
            InitializeComponent();
        }

        public static BindableProperty BorderColorProperty = BindableProperty.Create(
        propertyName: "BorderColor",
        returnType: typeof(Color),
        declaringType: typeof(CustomStepper),
        propertyChanged: BorderColorPropertyChanged); 
        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }
        /// <summary>
        /// Applies one color to all six border elements so the frame stays uniform.
        /// </summary>
        static void BorderColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (CustomStepper)bindable;
            control.Border1.BackgroundColor = (Color) newValue;
            control.Border2.BackgroundColor = (Color)newValue;
            control.Border3.BackgroundColor = (Color)newValue;
            control.Border4.BackgroundColor = (Color)newValue;
            control.Border5.BackgroundColor = (Color)newValue;
            control.Border6.BackgroundColor = (Color)newValue;
        }
         public static BindableProperty TextColorProperty = BindableProperty.Create(
        propertyName: "TextColor",
        returnType: typeof(Color),
        declaringType: typeof(CustomStepper),
        propertyChanged: TextColorPropertyChanged);
        public Color TextColor
        {
            get { return (Color)GetValue(TextColorProperty); }
              set { SetValue(TextColorProperty, value); }
        }
        /// <summary>
        /// Colors the number and both buttons together.
        /// </summary>
        static void TextColorPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (CustomStepper)bindable;
            control.CounterLabel.TextColor = (Color)newValue;
            control.minusButton.TextColor = (Color)newValue;
            control.plusButton.TextColor = (Color)newValue;
        }

        /// <summary>
        /// Refuses a step below MinValue: with Counter 0 and MinValue 0, 0 - 1 = -1 is less than 0,
        /// so nothing changes.
        /// </summary>
        void TapGestureRecognizer_Minus(object sender, System.EventArgs args)
        {
            if ( (Counter - 1) < MinValue) return;
            Counter--;
        }
        /// <summary>
        /// Mirrors the minus check: with Counter 4 and MaxValue 5, 4 + 1 = 5 is allowed, and at 5
        /// the next tap returns early.
        /// </summary>
        void TapGestureRecognizer_Plus(object sender, System.EventArgs args)
        {            
            if ((Counter +1)>MaxValue) return;
            Counter++;
        }
    }
}
