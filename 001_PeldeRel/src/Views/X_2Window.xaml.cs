/*
 * Window code-behind that fills an Infragistics color picker from the BackGroundPalleteOrder
 * enumeration and then holds its DataContext as X_2ViewModel. For each entry in that order, the
 * key is parsed as an int and mapped to a BackGround value. EnumDisplayNameConverter turns that
 * value into a hex string, and HexToRgb turns the string into a Color. The first ten colors fill
 * the upper palette and the rest go to the lower one.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Infragistics.Controls.Editors;
using Infragistics.Windows.Controls;
using PeldeRel.Controls;
using Infragistics.Windows.Editors;
using PeldeRel.ViewModels;

using System.Windows.Input;
using PeldeRel.Enums;
using PeldeRel.Infrastructures;
using PeldeRel.Models;
using static PeldeRel.Enums.ScheduleEnum;
using PeldeRel.Helpers;

namespace PeldeRel.Views
{
    /// <summary>
    /// X_2Window.xaml の相互作用ロジック
    /// </summary>
    public partial class X_2Window : Window
    {
        #region メンバ
        public PeldeRel.ViewModels.X_2ViewModel _ViewModel;
        #endregion
        public X_2Window()
        {
            InitializeComponent();
            setColorPalette();
            // This runs after InitializeComponent, so it picks up the DataContext the XAML set. A
            // null DataContext leaves _ViewModel null.
            _ViewModel = (PeldeRel.ViewModels.X_2ViewModel)this.DataContext;
        }

        /// <summary>
        /// カラーパレットセット
        /// </summary>
        private void setColorPalette()
        {
            //１行10列
            Infragistics.Controls.Editors.ColorPalette paletteUp = new Infragistics.Controls.Editors.ColorPalette();
            Infragistics.Controls.Editors.ColorPalette paletteLow = new Infragistics.Controls.Editors.ColorPalette();

            EnumDisplayNameConverter enumConvert = new EnumDisplayNameConverter(typeof(PeldeRel.Enums.ScheduleEnum.BackGround));

            // ColorPaletteの表示順序設定(10列表示)
            foreach (var backGroundOrder in EnumHelper.ToCollection<BackGroundPalleteOrder>())
            {
                // Each enumeration key must be a decimal integer string, or int.Parse throws
                // FormatException.
                var color = int.Parse(backGroundOrder.Key);
                BackGround val = (BackGround)Enum.ToObject(typeof(BackGround), color);
                string hexColor = enumConvert.ConvertToString(val);

                // For example, 15 entries put 10 colors in paletteUp and 5 in paletteLow. Every
                // entry after the tenth goes to the lower palette, however many there are.
                if (paletteUp.Colors.Count < 10)
                {
                    paletteUp.Colors.Add(HexToRgb(hexColor));
                }
                else
                {
                    paletteLow.Colors.Add(HexToRgb(hexColor));
                }
            }

            // カラーパレットを割り当てる
            MyColorPicker.ColorPalettes[0] = paletteUp;
            // The upper palette replaced index 0 just above, which needs the picker to already
            // hold at least one palette. The lower palette is appended as the second.
            MyColorPicker.ColorPalettes.Add(paletteLow);
        }

        /// <summary>
        /// 16進数の色をColor型に
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        private Color HexToRgb(string hexString)
        {
            // #があらかじめ取り除いておく
            if (hexString.IndexOf('#') != -1)
            {
                // Every '#' is removed, not only a leading one.
                hexString = hexString.Replace("#", "");
            }

            byte a, r, g;
            byte b = 0;


            // 渡された文字列を解析しColor構造体へ変換
            a = byte.Parse(hexString.Substring(0, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            // The string must have at least eight hex digits in AARRGGBB order. For example,
            // "#FF102030" gives A=255, R=16, G=32, B=48. Shorter input makes Substring throw, and
            // any digits past the eighth are ignored.
            r = byte.Parse(hexString.Substring(2, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            g = byte.Parse(hexString.Substring(4, 2), System.Globalization.NumberStyles.AllowHexSpecifier);
            b = byte.Parse(hexString.Substring(6, 2), System.Globalization.NumberStyles.AllowHexSpecifier);

            return Color.FromArgb(a, r, g, b);
        }


    }
}
