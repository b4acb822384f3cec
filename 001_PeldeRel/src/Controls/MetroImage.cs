/*
 * A templated control that holds one dependency property, Source, typed as Visual and null by
 * default, for its template to display.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PeldeRel.Controls
{
    [Obsolete("Control is broken in that it only works under some very specific circumstances. Will be removed in v1")]
    public class MetroImage : Control
    {
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof (Visual), typeof (MetroImage), new PropertyMetadata(null));

        public MetroImage()
        {
            // WPF looks up this control's implicit style by this key, so its look comes from a
            // style targeting MetroImage.
            DefaultStyleKey = typeof(MetroImage);
        }

        public Visual Source
        {
            get { return (Visual)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }
    }
}
