/*
 * Lets the user pick the application's base colour, text colour and opacity. Each change is
 * applied at once through App.SetBaseStyle, and the last colour is saved when the window closes.
 * Preset buttons supply a brush from their background and a text code from their Tag. A colour
 * board sets hue and saturation and a gradient bar sets lightness, both writing into _tempHsl,
 * which showColor converts to RGB. The style string is the brush text, "@", and the text code,
 * with the slider value passed as opacity. Drag flags are set on mouse down, cleared together on
 * mouse up, and gate the move handlers.
 */
using Framework.Controls;
using Framework.Utils;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace ParkSettingManage.Windows
{
    /// <summary>
    /// SkinSwitchWin.xaml 的交互逻辑
    /// </summary>
   public partial class SkinSwitchWin : BaseWindow
    {
       private int _TextBursh=0;//0:白色1:黑色
       public SkinSwitchWin()
        {
            InitializeComponent();
            this.Closing += SkinSwitchWin_Closing;
        }

       void SkinSwitchWin_Closing(object sender, System.ComponentModel.CancelEventArgs e)
       {
           // Nothing is saved if no colour was picked, and the slider's opacity is not part of the
           // saved string.
           if (_CurrBursh!=null)
           {
               //保存
               IsolatedStorageHelper.BaseSystemStyle = _CurrBursh.ToString() + "@" + _TextBursh;
           }
       }

       private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn==null)
            {
                return;
            }

            if (btn.Tag==null)
            {
                return;
            }
            // The text code comes from the clicked button's Tag.
            this._TextBursh = btn.Tag.ToString().ToInt();

            this._CurrBursh = btn.Background as SolidColorBrush;

            string color=_CurrBursh.ToString()+"@"+_TextBursh;
            App.SetBaseStyle(color, this.slOpacity.Value);
        }

        private void slOpacity_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Moving the slider has no effect until a colour has been chosen.
            if (_CurrBursh == null)
            {
                return;
            }
            string color = _CurrBursh.ToString()+"@"+_TextBursh;
            App.SetBaseStyle(color, this.slOpacity.Value);
        }
        bool _isBoardMouseDown = false;
        bool _isGradientMouseDown = false;
        SolidColorBrush _CurrBursh = null;
        
        /// <summary>
        /// Hue, saturation and lightness; the board changes only the first two, so lightness stays
        /// 0.5 until the gradient bar is used.
        /// </summary>
        double[] _tempHsl = new double[]{0,0,0.5};
        #region Event:   公共

        private void Picker_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _isBoardMouseDown = true;

            // Forwarding the press lets a plain click pick a colour without any drag.
            RootVisual_MouseMove(sender, e);
        }

        private void Picker_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _isBoardMouseDown = false;
            _isGradientMouseDown = false;
        }

        private void RootVisual_MouseMove(object sender, MouseEventArgs e)
        {


            //幻灯片区域
            if (_isBoardMouseDown)
            {
                double width = this.ColorBoard.ActualWidth;
                double height = ColorBoard.ActualHeight;

                double x = e.GetPosition(ColorBoard).X;
                double y = e.GetPosition(ColorBoard).Y;

                // Width 200 and x 50 give 0.25, so hue 89.75; height 120 and y 30 give saturation
                // 0.75. The clamps keep a drag outside the board at the edges.
                double hueFraction = x / width;
                hueFraction = Math.Min(1, Math.Max(0, hueFraction));
                double saturation = 1 - y / height;
                saturation = Math.Min(1, Math.Max(0, saturation));

                Picker.SetValue(Canvas.LeftProperty, hueFraction * width);
                Picker.SetValue(Canvas.TopProperty, (1 - saturation) * height);
                _tempHsl[0] = hueFraction * 359;
                _tempHsl[1] =saturation;
                showColor(_tempHsl);

            }
            else
            {
                if (_isGradientMouseDown)
                {
                    double height = Gradient.ActualHeight;

                    double y = e.GetPosition(Gradient).Y;
                    double lightness = 1 - y / height;
                    lightness = Math.Min(1, Math.Max(0, lightness));

                    // The picker's own height is subtracted so it stays inside the bar at
                    // lightness 0.
                    LightPicker.SetValue(Canvas.TopProperty, (1 - lightness) * (height - LightPicker.ActualHeight));

                    _tempHsl[2] = lightness;
                    showColor(_tempHsl);
                }
            }
        }

        private void showColor(double[] hsl2)
        {

            // hslToRgb returns channels from 0 to 255 as doubles; the byte casts drop the
            // fractions.
            double[] rgb = hslToRgb(hsl2[0], hsl2[1], hsl2[2]);
            _CurrBursh = new SolidColorBrush(Color.FromArgb(255, (byte)rgb[0], (byte)rgb[1], (byte)rgb[2]));
            // The gradient bar's box shows the same hue and saturation at mid lightness,
            // regardless of the chosen lightness.
            double[] rgb2 = hslToRgb(hsl2[0], hsl2[1], 0.5);
            GradientBox.Background = new SolidColorBrush(Color.FromArgb(255, (byte)rgb2[0], (byte)rgb2[1], (byte)rgb2[2]));

            string color=_CurrBursh.ToString()+"@"+_TextBursh;
            App.SetBaseStyle(color, this.slOpacity.Value);
        }
        /// <summary>
        /// Uses the q/p form of HSL-to-RGB with hue offsets of plus and minus 120. For H 0, S 1, L
        /// 0.5: q is 1 and p is 0, giving red toRgb(0,1,120)=1, green toRgb(0,1,0)=0 and blue
        /// toRgb(0,1,-120→240)=0, which is 255,0,0.
        /// </summary>
        private double[] hslToRgb(double H, double S, double L)
        {
            double[] rgb = new double[3];

            double q, p;


            if (L <= 0.5)
            {
                q = L * (1 + S);
            }
            else
            {
                q = L + S - L * S;
            }

            p = 2 * L - q;

            // Zero saturation is pure grey, so each channel equals the lightness.
            if (S == 0)
            {
                rgb[0] = L;
                rgb[1] = L;
                rgb[2] = L;
            }
            else
            {
                rgb[0] = toRgb(p, q, H + 120);
                rgb[1] = toRgb(p, q, H);
                rgb[2] = toRgb(p, q, H - 120);
            }


            rgb[0] *= 255;
            rgb[1] *= 255;
            rgb[2] *= 255;

            return rgb;
        }

        /// <summary>
        /// A hue outside 0 to 360 is wrapped once, which covers H+120 up to 479 and H-120 down to
        /// -120. The value ramps up over 0 to 60, stays at q2 to 180, ramps down to 240, then stays
        /// at q1.
        /// </summary>
        private double toRgb(double q1, double q2, double hue)
        {


            if (hue > 360)
                hue = hue - 360;
            if (hue < 0)
                hue = hue + 360;

            if (hue < 60)
                return q1 + (q2 - q1) * hue / 60;
            else if (hue < 180)
                return q2;
            else if (hue < 240)
                return q1 + (q2 - q1) * (240 - hue) / 60;
            else
                return q1;
        }
        #endregion

        #region Event:   滑动层

        private void ColorBoard_MouseMove(object sender, MouseEventArgs e)
        {
            // Board moves are forwarded only during a board drag, so hovering does nothing.
            if (_isBoardMouseDown)
            {
                RootVisual_MouseMove(sender, e);
            }


        }
        #endregion

        #region 颜色渐变条区域
        private void Gradient_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _isGradientMouseDown = true;
            RootVisual_MouseMove(sender, e);
        }

        private void Gradient_MouseMove(object sender, MouseEventArgs e)
        {
            // Forwarded on every move; RootVisual_MouseMove checks the drag flags.
            RootVisual_MouseMove(sender, e);
        }
        #endregion
    }
}
