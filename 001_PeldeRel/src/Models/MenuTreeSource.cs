/*
 * Holds one node of a bindable menu tree: a display name, a target window name, an expanded flag,
 * an image with its visibility flag, and an optional collection of child nodes. Each setter
 * compares the incoming value with the stored one and raises Livet's PropertyChanged, named after
 * the property, only on a real change, so a bound tree view refreshes without redundant
 * notifications. The child type derives from this class, so every child carries the same members,
 * including its own child collection, and the tree can nest to any depth.
 */
using Livet;
using System.Collections.ObjectModel;

namespace PeldeRel.Models
{
    public class MenuTreeSource : NotificationObject
    {
        /// <summary>
        /// 展開しているかを保持
        /// </summary>
        private bool _IsExpanded = false;

        /// <summary>
        /// 名前
        /// </summary>
        private string _name;

        /// <summary>
        /// 遷移先
        /// </summary>
        private string _windowname;

        /// <summary>
        /// イメージの見えるかどうか
        /// </summary>
        private bool _imageVisible = false;
        /// <summary>
        /// アニメーション用画像
        /// </summary>
        private System.Windows.Media.ImageSource _imageSource = null;

        /// <summary>
        /// 子ノード
        /// </summary>
        private ObservableCollection<MenuTreeSourceChild> _child = null;

        /// <summary>
        /// 展開しているかを保持
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                return this._IsExpanded;
            }
            set
            {
                // Without this early return, a two-way binding that writes back the value it just
                // read would raise IsExpanded again for nothing.
                if (this._IsExpanded == value)
                {
                    return;
                }
                this._IsExpanded = value;
                // The literal must match the property name exactly; if the property is renamed and
                // this string is not, it still compiles but bindings on IsExpanded stop
                // refreshing.
                this.RaisePropertyChanged("IsExpanded");
            }
        }

        /// <summary>
        /// 名前
        /// </summary>
        public string name
        {
            get
            {
                return this._name;
            }
            set
            {
                if (this._name == value)
                {
                    return;
                }
                this._name = value;
                this.RaisePropertyChanged("name");
            }
        }

        public string windowname
        {
            get
            {
                return this._windowname;
            }
            set
            {
                if (this._windowname == value)
                {
                    return;
                }
                this._windowname = value;
                this.RaisePropertyChanged("windowname");
            }
        }

        public bool imageVisible
        {
            get
            {
                return this._imageVisible;
            }
            set
            {
                if (this._imageVisible == value)
                {
                    return;
                }
                this._imageVisible = value;
                this.RaisePropertyChanged("imageVisible");
            }
        }

        public System.Windows.Media.ImageSource imageSource
        {
            get
            {
                return this._imageSource;
            }
            set
            {
                // ImageSource is compared by reference here, so assigning a different instance
                // with identical content still counts as a change and raises imageSource.
                if (this._imageSource == value)
                {
                    return;
                }
                this._imageSource = value;
                this.RaisePropertyChanged("imageSource");
            }
        }

        /// <summary>
        /// 子ノード
        /// </summary>
        public ObservableCollection<MenuTreeSourceChild> child
        {
            get
            {
                return this._child;
            }
            set
            {
                // Only replacing the whole collection raises "child"; adding or removing nodes
                // inside it is reported by the ObservableCollection's own CollectionChanged event
                // instead. The field starts as null, which is how a node with no children is
                // represented.
                if (this._child == value)
                {
                    return;
                }
                this._child = value;
                this.RaisePropertyChanged("child");
            }
        }

    }

    /// <summary>
    /// 子ノード要素
    /// </summary>
    public class MenuTreeSourceChild : MenuTreeSource
    {
    }
}
