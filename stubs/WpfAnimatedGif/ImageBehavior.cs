// Stand-in for WpfAnimatedGif's ImageBehavior, written from the splash screen (BrasaZa.Wpf) that uses it: AnimatedSource shows a
// GIF in an Image by animating Image.Source through the decoded frames (each held for its GIF delay, drawn as decoded, no
// compositing of partial frames), RepeatBehavior says how often (Forever when unset), and AnimationCompleted is raised
// when the animation ends, or at once after loading when the source is not a GIF of more than one frame.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

[assembly: XmlnsDefinition("http://wpfanimatedgif.codeplex.com", "WpfAnimatedGif")]

namespace WpfAnimatedGif
{
    public static class ImageBehavior
    {
        public static readonly DependencyProperty AnimatedSourceProperty = DependencyProperty.RegisterAttached(
            "AnimatedSource", typeof(ImageSource), typeof(ImageBehavior), new PropertyMetadata(null, OnAnimationChanged));

        public static readonly DependencyProperty RepeatBehaviorProperty = DependencyProperty.RegisterAttached(
            "RepeatBehavior", typeof(RepeatBehavior), typeof(ImageBehavior),
            new PropertyMetadata(RepeatBehavior.Forever, OnAnimationChanged));

        public static readonly RoutedEvent AnimationCompletedEvent = EventManager.RegisterRoutedEvent(
            "AnimationCompleted", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ImageBehavior));

        /// <summary>The clock now animating an image; a replaced clock's completion is not reported.</summary>
        private static readonly DependencyProperty ClockProperty = DependencyProperty.RegisterAttached(
            "Clock", typeof(AnimationClock), typeof(ImageBehavior));

        public static ImageSource GetAnimatedSource(Image image) => (ImageSource)image.GetValue(AnimatedSourceProperty);

        public static void SetAnimatedSource(Image image, ImageSource value) => image.SetValue(AnimatedSourceProperty, value);

        public static RepeatBehavior GetRepeatBehavior(Image image) => (RepeatBehavior)image.GetValue(RepeatBehaviorProperty);

        public static void SetRepeatBehavior(Image image, RepeatBehavior value) => image.SetValue(RepeatBehaviorProperty, value);

        public static void AddAnimationCompletedHandler(DependencyObject d, RoutedEventHandler handler) =>
            (d as UIElement)?.AddHandler(AnimationCompletedEvent, handler);

        public static void RemoveAnimationCompletedHandler(DependencyObject d, RoutedEventHandler handler) =>
            (d as UIElement)?.RemoveHandler(AnimationCompletedEvent, handler);

        /// <summary>Starts at once on a loaded image, otherwise when it loads (XAML sets the properties before that).</summary>
        private static void OnAnimationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not Image image)
            {
                return;
            }
            image.Loaded -= OnLoaded;
            if (image.IsLoaded)
            {
                Start(image);
            }
            else
            {
                image.Loaded += OnLoaded;
            }
        }

        private static void OnLoaded(object sender, RoutedEventArgs e)
        {
            var image = (Image)sender;
            image.Loaded -= OnLoaded;
            Start(image);
        }

        private static void Start(Image image)
        {
            var source = GetAnimatedSource(image);
            var frames = Decoder(source) is GifBitmapDecoder gif ? gif.Frames : null;
            (image.GetValue(ClockProperty) as AnimationClock)?.Controller.Stop();
            image.SetValue(ClockProperty, null);
            image.ApplyAnimationClock(Image.SourceProperty, null);
            image.Source = source;
            if (frames == null || frames.Count < 2)
            {
                image.RaiseEvent(new RoutedEventArgs(AnimationCompletedEvent, image));
                return;
            }

            var animation = new ObjectAnimationUsingKeyFrames { RepeatBehavior = GetRepeatBehavior(image) };
            var time = TimeSpan.Zero;
            foreach (var frame in frames)
            {
                animation.KeyFrames.Add(new DiscreteObjectKeyFrame(frame, KeyTime.FromTimeSpan(time)));
                // The graphic control extension gives the delay in hundredths of a second.
                var delay = (frame.Metadata as BitmapMetadata)?.GetQuery("/grctlext/Delay") is ushort d ? d * 10 : 100;
                time += TimeSpan.FromMilliseconds(delay);
            }
            animation.Duration = time;

            var clock = animation.CreateClock();
            clock.Completed += (s, e) =>
            {
                if (image.GetValue(ClockProperty) == clock)
                {
                    image.RaiseEvent(new RoutedEventArgs(AnimationCompletedEvent, image));
                }
            };
            image.SetValue(ClockProperty, clock);
            image.ApplyAnimationClock(Image.SourceProperty, clock);
        }

        /// <summary>
        /// The decoder behind a source: a BitmapFrame (what XAML makes of a file path) keeps its own; a BitmapImage is
        /// decoded again from its URI.
        /// </summary>
        private static BitmapDecoder Decoder(ImageSource source)
        {
            if (source is BitmapFrame frame)
            {
                return frame.Decoder;
            }
            if (source is BitmapImage { UriSource: not null } bitmap)
            {
                var uri = bitmap.BaseUri != null ? new Uri(bitmap.BaseUri, bitmap.UriSource) : bitmap.UriSource;
                return BitmapDecoder.Create(uri, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);
            }
            return null;
        }
    }
}
