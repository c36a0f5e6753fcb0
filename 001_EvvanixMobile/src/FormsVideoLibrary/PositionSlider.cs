using System;
using Xamarin.Forms;

namespace Evvanix.Mobile.FormsVideoLibrary
{
    /// <summary>
    /// A slider that shows a video's position within its duration, in seconds.
    /// </summary>
    public class PositionSlider : Slider
    {
        public static readonly BindableProperty DurationProperty =
            BindableProperty.Create(nameof(Duration), typeof(TimeSpan), typeof(PositionSlider), TimeSpan.Zero,
                propertyChanged: (bindable, oldValue, newValue) =>
                {
                    // A slider's maximum must stay above its minimum, so an unknown length keeps it.
                    var seconds = ((TimeSpan)newValue).TotalSeconds;
                    if (seconds > 0)
                        ((PositionSlider)bindable).Maximum = seconds;
                });

        public TimeSpan Duration
        {
            get => (TimeSpan)GetValue(DurationProperty);
            set => SetValue(DurationProperty, value);
        }

        public static readonly BindableProperty PositionProperty =
            BindableProperty.Create(nameof(Position), typeof(TimeSpan), typeof(PositionSlider), TimeSpan.Zero,
                propertyChanged: (bindable, oldValue, newValue) => ((PositionSlider)bindable).Value = ((TimeSpan)newValue).TotalSeconds);

        public TimeSpan Position
        {
            get => (TimeSpan)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }
    }
}
