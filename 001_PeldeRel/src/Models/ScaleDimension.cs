/*
 * Holds a set of size and layout values as one bindable object: lengths, counts, room dimensions,
 * offsets, minimum edge values with colour strings, and cut-off amounts each kept as a double with
 * an int? companion. Each setter compares the new value with its field, returns early when they
 * are equal, and otherwise stores it and raises PropertyChanged under the property's own name
 * string. No property is derived from another, and each one is set independently. Order is the
 * only property whose change also sets IsChanged, while IsChecked holds a selection state.
 */
using Livet;
using Prism.Mvvm;
using PeldeRel.Helpers;
using PeldeRel.Enums;

namespace PeldeRel.Models
{
    /// <summary>
    /// Setters pass their names to Livet's RaisePropertyChanged as string literals. A property
    /// renamed without its string would stop notifying bindings under the new name.
    /// </summary>
    public class ScaleDimension : NotificationObject
    {
        /// <summary>
        /// Nullable, so a blank length stays distinct from zero. Lifted == treats null and null as
        /// equal and raises nothing, while a change from null to 0 raises an event.
        /// </summary>
        private int? _length;
        public int? Length
        {
            get { return _length; }
            set
            {
                if (_length == value)
                    return;
                _length = value;
                RaisePropertyChanged("Length");
            }
        }

        private int? _number;
        public int? Number
        {
            get { return _number; }
            set
            {
                if (_number == value)
                    return;
                _number = value;
                RaisePropertyChanged("Number");
            }
        }

        /// <summary>
        /// A double compared with ==, so assigning an equal value raises no event. NaN never equals
        /// itself, so assigning NaN raises an event on every set.
        /// </summary>
        private double _cuttingOff;
        public double CuttingOff
        {
            get { return _cuttingOff; }
            set
            {
                if (_cuttingOff == value)
                    return;
                _cuttingOff = value;
                RaisePropertyChanged("CuttingOff");
            }
        }

        /// <summary>
        /// The int? companion of CuttingOff. Nothing in this class converts between the two, so
        /// each must be assigned on its own.
        /// </summary>
        private int? _cuttingOffDisplay;
        public int? CuttingOffDisplay
        {
            get { return _cuttingOffDisplay; }
            set
            {
                if (_cuttingOffDisplay == value)
                    return;
                _cuttingOffDisplay = value;
                RaisePropertyChanged("CuttingOffDisplay");
            }
        }

        /// <summary>
        /// Typed as object, so == here compares references. Assigning a boxed 3 twice creates two
        /// different boxes, the check fails, and PropertyChanged fires both times.
        /// </summary>
        private object _position;
        public object Position
        {
            get { return _position; }
            set
            {
                if (_position == value)
                    return;
                _position = value;
                RaisePropertyChanged("Position");
            }
        }

        /// <summary>
        /// Height and width are separate nullable fields with no range check, so a negative or null
        /// value is stored as given.
        /// </summary>
        private int? _crHeight;
        public int? CrHeight
        {
            get { return _crHeight; }
            set
            {
                if (_crHeight == value)
                    return;
                _crHeight = value;
                RaisePropertyChanged("CrHeight");
            }
        }

        private int? _crWidth;
        public int? CrWidth
        {
            get { return _crWidth; }
            set
            {
                if (_crWidth == value)
                    return;
                _crWidth = value;
                RaisePropertyChanged("CrWidth");
            }
        }

        /// <summary>
        /// The B set mirrors Number, CuttingOff and CuttingOffDisplay with the same types and
        /// rules, and keeps its own values.
        /// </summary>
        private int? _numberB;
        public int? NumberB
        {
            get { return _numberB; }
            set
            {
                if (_numberB == value)
                    return;
                _numberB = value;
                RaisePropertyChanged("NumberB");
            }
        }

        private double _cuttingOffB;
        public double CuttingOffB
        {
            get { return _cuttingOffB; }
            set
            {
                if (_cuttingOffB == value)
                    return;
                _cuttingOffB = value;
                RaisePropertyChanged("CuttingOffB");
            }
        }

        private int? _cuttingOffBDisplay;
        public int? CuttingOffBDisplay
        {
            get { return _cuttingOffBDisplay; }
            set
            {
                if (_cuttingOffBDisplay == value)
                    return;
                _cuttingOffBDisplay = value;
                RaisePropertyChanged("CuttingOffBDisplay");
            }
        }

        /// <summary>
        /// The board values repeat the same pattern: an int? length, a double cut-off and an int?
        /// display value, none of which updates another.
        /// </summary>
        private int? _lengthBoard;
        public int? LengthBoard
        {
            get { return _lengthBoard; }
            set
            {
                if (_lengthBoard == value)
                    return;
                _lengthBoard = value;
                RaisePropertyChanged("LengthBoard");
            }
        }

        private double _cuttingOffBoard;
        public double CuttingOffBoard
        {
            get { return _cuttingOffBoard; }
            set
            {
                if (_cuttingOffBoard == value)
                    return;
                _cuttingOffBoard = value;
                RaisePropertyChanged("CuttingOffBoard");
            }
        }

        private int? _cuttingOffBoardDisplay;
        public int? CuttingOffBoardDisplay
        {
            get { return _cuttingOffBoardDisplay; }
            set
            {
                if (_cuttingOffBoardDisplay == value)
                    return;
                _cuttingOffBoardDisplay = value;
                RaisePropertyChanged("CuttingOffBoardDisplay");
            }
        }

        /// <summary>
        /// Sizing and FinishWidth are plain nullable integers. Each raises only its own
        /// notification.
        /// </summary>
        private int? _sizing;
        public int? Sizing
        {
            get { return _sizing; }
            set
            {
                if (_sizing == value)
                    return;
                _sizing = value;
                RaisePropertyChanged("Sizing");
            }
        }

        private int? _finishWidth;
        public int? FinishWidth
        {
            get { return _finishWidth; }
            set
            {
                if (_finishWidth == value)
                    return;
                _finishWidth = value;
                RaisePropertyChanged("FinishWidth");
            }
        }

        /// <summary>
        /// The carpet length and count are separate nullable fields. A count of null and a count of
        /// 0 are stored as different values.
        /// </summary>
        private int? _lengthCarpet;
        public int? LengthCarpet
        {
            get { return _lengthCarpet; }
            set
            {
                if (_lengthCarpet == value)
                    return;
                _lengthCarpet = value;
                RaisePropertyChanged("LengthCarpet");
            }
        }

        private int? _numberCarpet;
        public int? NumberCarpet
        {
            get { return _numberCarpet; }
            set
            {
                if (_numberCarpet == value)
                    return;
                _numberCarpet = value;
                RaisePropertyChanged("NumberCarpet");
            }
        }

        /// <summary>
        /// The SunRoom pair and the Sun pair further down are four independent fields. Setting one
        /// does not copy its value to another.
        /// </summary>
        private int? _roomVerticalSunRoom;
        public int? RoomVerticalSunRoom
        {
            get { return _roomVerticalSunRoom; }
            set
            {
                if (_roomVerticalSunRoom == value)
                    return;
                _roomVerticalSunRoom = value;
                RaisePropertyChanged("RoomVerticalSunRoom");
            }
        }

        private int? _roomHorizontalSunRoom;
        public int? RoomHorizontalSunRoom
        {
            get { return _roomHorizontalSunRoom; }
            set
            {
                if (_roomHorizontalSunRoom == value)
                    return;
                _roomHorizontalSunRoom = value;
                RaisePropertyChanged("RoomHorizontalSunRoom");
            }
        }

        /// <summary>
        /// Kubun is an object like Position, so the same reference comparison applies: equal but
        /// separately boxed values still count as a change.
        /// </summary>
        private object _kubun;
        public object Kubun
        {
            get { return _kubun; }
            set
            {
                if (_kubun == value)
                    return;
                _kubun = value;
                RaisePropertyChanged("Kubun");
            }
        }
        private int? _roomHorizontalSun;
        public int? RoomHorizontalSun
        {
            get { return _roomHorizontalSun; }
            set
            {
                if (_roomHorizontalSun == value)
                    return;
                _roomHorizontalSun = value;
                RaisePropertyChanged("RoomHorizontalSun");
            }
        }

        private int? _roomVerticalSun;
        public int? RoomVerticalSun
        {
            get { return _roomVerticalSun; }
            set
            {
                if (_roomVerticalSun == value)
                    return;
                _roomVerticalSun = value;
                RaisePropertyChanged("RoomVerticalSun");
            }
        }

        /// <summary>
        /// The offsets accept any int, including negative ones, and null. Nothing here clamps them.
        /// </summary>
        private int? _horizontalOffset;
        public int? HorizontalOffset
        {
            get { return _horizontalOffset; }
            set
            {
                if (_horizontalOffset == value)
                    return;
                _horizontalOffset = value;
                RaisePropertyChanged("HorizontalOffset");
            }
        }

        private int? _verticalOffset;
        public int? VerticalOffset
        {
            get { return _verticalOffset; }
            set
            {
                if (_verticalOffset == value)
                    return;
                _verticalOffset = value;
                RaisePropertyChanged("VerticalOffset");
            }
        }

        private int? _minimumEdgeLeft;
        public int? MinimumEdgeLeft
        {
            get { return _minimumEdgeLeft; }
            set
            {
                if (_minimumEdgeLeft == value)
                    return;
                _minimumEdgeLeft = value;
                RaisePropertyChanged("MinimumEdgeLeft");
            }
        }

        /// <summary>
        /// A string colour compared with ==, which for strings compares content. Assigning the same
        /// text as a new string instance therefore raises nothing, unlike the object-typed
        /// properties.
        /// </summary>
        private string _minimumEdgeLeftBackColor;
        public string MinimumEdgeLeftBackColor
        {
            get { return _minimumEdgeLeftBackColor; }
            set
            {
                if (_minimumEdgeLeftBackColor == value)
                    return;
                _minimumEdgeLeftBackColor = value;
                RaisePropertyChanged("MinimumEdgeLeftBackColor");
            }
        }

        /// <summary>
        /// Each edge value has its own colour property. Setting MinimumEdgeRight does not change
        /// MinimumEdgeRightBackColor.
        /// </summary>
        private int? _minimumEdgeRight;
        public int? MinimumEdgeRight
        {
            get { return _minimumEdgeRight; }
            set
            {
                if (_minimumEdgeRight == value)
                    return;
                _minimumEdgeRight = value;
                RaisePropertyChanged("MinimumEdgeRight");
            }
        }

        private string _minimumEdgeRightBackColor;
        public string MinimumEdgeRightBackColor
        {
            get { return _minimumEdgeRightBackColor; }
            set
            {
                if (_minimumEdgeRightBackColor == value)
                    return;
                _minimumEdgeRightBackColor = value;
                RaisePropertyChanged("MinimumEdgeRightBackColor");
            }
        }

        /// <summary>
        /// The top edge follows the same pattern as left and right: a nullable number plus a
        /// separate colour string.
        /// </summary>
        private int? _minimumEdgeTop;
        public int? MinimumEdgeTop
        {
            get { return _minimumEdgeTop; }
            set
            {
                if (_minimumEdgeTop == value)
                    return;
                _minimumEdgeTop = value;
                RaisePropertyChanged("MinimumEdgeTop");
            }
        }

        private string _minimumEdgeTopBackColor;
        public string MinimumEdgeTopBackColor
        {
            get { return _minimumEdgeTopBackColor; }
            set
            {
                if (_minimumEdgeTopBackColor == value)
                    return;
                _minimumEdgeTopBackColor = value;
                RaisePropertyChanged("MinimumEdgeTopBackColor");
            }
        }

        /// <summary>
        /// The lower edge completes the four edges, each notifying only under its own property
        /// name.
        /// </summary>
        private int? _minimumEdgeLower;
        public int? MinimumEdgeLower
        {
            get { return _minimumEdgeLower; }
            set
            {
                if (_minimumEdgeLower == value)
                    return;
                _minimumEdgeLower = value;
                RaisePropertyChanged("MinimumEdgeLower");
            }
        }

        private string _minimumEdgeLowerBackColor;
        public string MinimumEdgeLowerBackColor
        {
            get { return _minimumEdgeLowerBackColor; }
            set
            {
                if (_minimumEdgeLowerBackColor == value)
                    return;
                _minimumEdgeLowerBackColor = value;
                RaisePropertyChanged("MinimumEdgeLowerBackColor");
            }
        }

        /// <summary>
        /// A nullable tile count with no range check.
        /// </summary>
        private int? _numberTile;
        public int? NumberTile
        {
            get { return _numberTile; }
            set
            {
                if (_numberTile == value)
                    return;
                _numberTile = value;
                RaisePropertyChanged("NumberTile");
            }
        }

        /// <summary>
        /// Order is a non-nullable int, so it starts at 0 rather than null.
        /// </summary>
        private int _order;
        public int Order
        {
            get { return _order; }
            set
            {
                if (_order == value)
                    return;
                _order = value;
                // IsChanged is raised before Order. For a change from 0 to 2, listeners receive
                // IsChanged and then Order, and by then IsChanged already reads true.
                IsChanged = true;
                RaisePropertyChanged("Order");
            }
        }

        /// <summary>
        /// Set to true only by the Order setter. The other values never touch it, and this class
        /// never clears it.
        /// </summary>
        private bool _IsChanged;
        public bool IsChanged
        {
            get { return _IsChanged; }
            set
            {
                if (_IsChanged == value)
                    return;
                _IsChanged = value;
                RaisePropertyChanged("IsChanged");
            }
        }

        /// <summary>
        /// A selection flag that leaves IsChanged unchanged when toggled.
        /// </summary>
        private bool _IsChecked;
        /// <summary>
        /// チェックされているかどうか
        /// </summary>
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                if (_IsChecked == value)
                    return;
                _IsChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }
    }
}
