/*
 * Keeps a read-only attached IsTextTrimmed flag on TextBlocks by registering a class handler for
 * SizeChanged on every TextBlock when this class is first initialized. On each resize the handler
 * lays out the block's text at its current width without a height limit and sets the flag when
 * that height exceeds the block's actual height.
 */
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
namespace Ixvelor.Migrate7.InjectionMapper.Services {
    public static class TextBlockService {
        static TextBlockService() {
            // Assigned here because static field initializers, including the one registering
            // IsTextTrimmedKey, run before the static constructor body.
            IsTextTrimmedProperty = IsTextTrimmedKey.DependencyProperty;
            // Passing true means the handler still runs when another handler has already marked
            // SizeChanged as handled.
            EventManager.RegisterClassHandler(typeof(TextBlock), FrameworkElement.SizeChangedEvent,
                                              new SizeChangedEventHandler(OnTextBlockSizeChanged), true);
        }
        public static readonly DependencyPropertyKey IsTextTrimmedKey =
            DependencyProperty.RegisterAttachedReadOnly("IsTextTrimmed", typeof(bool), typeof(TextBlockService),
                                                        new PropertyMetadata(false));
        public static readonly DependencyProperty IsTextTrimmedProperty;
        [AttachedPropertyBrowsableForType(typeof(TextBlock))]
        public static bool GetIsTextTrimmed(TextBlock target) {
            return (bool) target.GetValue(IsTextTrimmedProperty);
        }
        static void SetIsTextTrimmed(TextBlock target, bool value) {
            target.SetValue(IsTextTrimmedKey, value);
        }
        public static void OnTextBlockSizeChanged(object sender, SizeChangedEventArgs e) {
            var textBlock = sender as TextBlock;
            if(textBlock == null) return;
            // With no trimming mode nothing is reported as trimmed.
            if(textBlock.TextTrimming == TextTrimming.None) {
                SetIsTextTrimmed(textBlock, false);
            } else {
                SetIsTextTrimmed(textBlock, CalculateIsTextTrimmed(textBlock));
            }
        }
        static bool CalculateIsTextTrimmed(TextBlock textBlock) {
            // Before the block has been arranged, its actual size is not reliable, so the previous
            // flag value is kept.
            if(!textBlock.IsArrangeValid) {
                return TextBlockService.GetIsTextTrimmed(textBlock);
            }
            Typeface typeface = new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch);
            
            // FormattedText is used to measure the whole text area height as if the text were not trimmed.
            FormattedText formattedText = new FormattedText(textBlock.Text, System.Globalization.CultureInfo.CurrentUICulture, textBlock.FlowDirection, typeface, textBlock.FontSize, textBlock.Foreground) { MaxTextWidth = textBlock.ActualWidth };
            // For example, text needing 48 units of height at the current width in a block 32
            // units high gives true; equal heights give false.
            return formattedText.Height > textBlock.ActualHeight;
        }
    }
}
