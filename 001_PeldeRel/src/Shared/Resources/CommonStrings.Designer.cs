namespace PeldeRel.Shared.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class CommonStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CommonStrings() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("PeldeRel.Shared.Resources.CommonStrings", typeof(CommonStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string XW_ThemeSupport_ComboLabel {
            get {
                return ResourceManager.GetString("XW_ThemeSupport_ComboLabel", resourceCulture);
            }
        }

        public static string XW_ThemeSupport_DefaultNewTheme {
            get {
                return ResourceManager.GetString("XW_ThemeSupport_DefaultNewTheme", resourceCulture);
            }
        }
        
        public static string XW_ThemeSupport_DefaultOldTheme {
            get {
                return ResourceManager.GetString("XW_ThemeSupport_DefaultOldTheme", resourceCulture);
            }
        }
        
        public static string XW_ThemeSupport_DefaultTheme {
            get {
                return ResourceManager.GetString("XW_ThemeSupport_DefaultTheme", resourceCulture);
            }
        }
        
        public static string XW_ThemeSupport_IGTheme {
            get {
                return ResourceManager.GetString("XW_ThemeSupport_IGTheme", resourceCulture);
            }
        }
        
        public static string XW_ThemeSupport_Metro {
            get {
                return ResourceManager.GetString("XW_ThemeSupport_Metro", resourceCulture);
            }
        }

        public static string XW_ThemeSupport_MetroDark {
            get {
                return ResourceManager.GetString("XW_ThemeSupport_MetroDark", resourceCulture);
            }
        }
        
        public static string XW_ThemeSupport_Office2010BlueTheme {
            get {
                return ResourceManager.GetString("XW_ThemeSupport_Office2010BlueTheme", resourceCulture);
            }
        }
        
        public static string XW_ThemeSupport_Office2013Theme {
            get {
                return ResourceManager.GetString("XW_ThemeSupport_Office2013Theme", resourceCulture);
            }
        }
        
        public static string XW_ThemeSupport_RoyalDark {
            get {
                return ResourceManager.GetString("XW_ThemeSupport_RoyalDark", resourceCulture);
            }
        }
        
        public static string XW_ThemeSupport_RoyalLight {
            get {
                return ResourceManager.GetString("XW_ThemeSupport_RoyalLight", resourceCulture);
            }
        }

        public static string XW_ThemeSupport_Themes {
            get {
                return ResourceManager.GetString("XW_ThemeSupport_Themes", resourceCulture);
            }
        }
    }
}
