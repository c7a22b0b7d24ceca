namespace StringsResourccesFile {
    /// <summary>
    /// Generated from the .resx file, so hand edits here are lost whenever the designer regenerates
    /// it; change the .resx instead.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class StringsResourccesFile {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal StringsResourccesFile() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Lazy creation with no lock. Concurrent first calls may each build a manager, and
                // the last assignment is the one kept.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the embedded resource name, including this
                    // spelling. Renaming the class or namespace without the resource makes the
                    // first lookup throw MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("StringsResourccesFile.StringsResourccesFile", typeof(StringsResourccesFile).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// Each property looks up its text at call time, so a Culture change applies on the next
        /// read. GetString returns null when the key is missing from the resource and all its
        /// fallbacks.
        /// </summary>
        internal static string ConfirmFormatWhileBurningMessage {
            get {
                return ResourceManager.GetString("ConfirmFormatWhileBurningMessage", resourceCulture);
            }
        }
        
        internal static string EraseDialogConfirmCancelCaption {
            get {
                return ResourceManager.GetString("EraseDialogConfirmCancelCaption", resourceCulture);
            }
        }
        
        internal static string EraseDialogConfirmCancelMessage {
            get {
                return ResourceManager.GetString("EraseDialogConfirmCancelMessage", resourceCulture);
            }
        }
        
        internal static string IDC_CHECK_EJECT {
            get {
                return ResourceManager.GetString("IDC_CHECK_EJECT", resourceCulture);
            }
        }
        
        internal static string IDC_FULLERASE {
            get {
                return ResourceManager.GetString("IDC_FULLERASE", resourceCulture);
            }
        }
        
        /// <summary>
        /// Keys with a _1 suffix are separate resource entries with their own text, not variants
        /// chosen automatically by this class.
        /// </summary>
        internal static string IDC_FULLERASE_1 {
            get {
                return ResourceManager.GetString("IDC_FULLERASE_1", resourceCulture);
            }
        }
        
        internal static string IDC_QUICKERASE {
            get {
                return ResourceManager.GetString("IDC_QUICKERASE", resourceCulture);
            }
        }
        
        internal static string IDC_QUICKERASE_WS_BORDER {
            get {
                return ResourceManager.GetString("IDC_QUICKERASE_WS_BORDER", resourceCulture);
            }
        }
        
        internal static string IDC_STATIC_SONIC {
            get {
                return ResourceManager.GetString("IDC_STATIC_SONIC", resourceCulture);
            }
        }
        
        internal static string IDD_DLG_ERASECD {
            get {
                return ResourceManager.GetString("IDD_DLG_ERASECD", resourceCulture);
            }
        }
        
        internal static string IDD_DLG_ERASECD_CAPTION {
            get {
                return ResourceManager.GetString("IDD_DLG_ERASECD_CAPTION", resourceCulture);
            }
        }
        
        internal static string IDD_DLG_ERASECD_CAPTION_1 {
            get {
                return ResourceManager.GetString("IDD_DLG_ERASECD_CAPTION_1", resourceCulture);
            }
        }
        
        internal static string IDD_DLG_ERASECD_GROUPBOX {
            get {
                return ResourceManager.GetString("IDD_DLG_ERASECD_GROUPBOX", resourceCulture);
            }
        }
        
        internal static string IDD_DLG_ERASECD_LTEXT_1 {
            get {
                return ResourceManager.GetString("IDD_DLG_ERASECD_LTEXT_1", resourceCulture);
            }
        }
        
        internal static string IDD_DLG_ERASECD_SEL {
            get {
                return ResourceManager.GetString("IDD_DLG_ERASECD_SEL", resourceCulture);
            }
        }
        
        internal static string IDD_VIEW_NOTAVALIBLE {
            get {
                return ResourceManager.GetString("IDD_VIEW_NOTAVALIBLE", resourceCulture);
            }
        }
        
        internal static string IDS_BTN_CANCEL {
            get {
                return ResourceManager.GetString("IDS_BTN_CANCEL", resourceCulture);
            }
        }
        
        internal static string IDS_CD_CLOSINGSESSION {
            get {
                return ResourceManager.GetString("IDS_CD_CLOSINGSESSION", resourceCulture);
            }
        }
        
        internal static string IDS_CD_ERASEWAIT_1 {
            get {
                return ResourceManager.GetString("IDS_CD_ERASEWAIT_1", resourceCulture);
            }
        }
        
        internal static string IDS_CD_WRITINGCOMP {
            get {
                return ResourceManager.GetString("IDS_CD_WRITINGCOMP", resourceCulture);
            }
        }
        
        internal static string IDS_DONE {
            get {
                return ResourceManager.GetString("IDS_DONE", resourceCulture);
            }
        }
        
        internal static string IDS_ERASE_COMPLETED {
            get {
                return ResourceManager.GetString("IDS_ERASE_COMPLETED", resourceCulture);
            }
        }
        
        internal static string IDS_ERASE_COMPLETED_1 {
            get {
                return ResourceManager.GetString("IDS_ERASE_COMPLETED_1", resourceCulture);
            }
        }
        
        internal static string IDS_ERASEANOTHERONE {
            get {
                return ResourceManager.GetString("IDS_ERASEANOTHERONE", resourceCulture);
            }
        }
        
        internal static string IDS_SONIC_PROGRESS_VERIFY {
            get {
                return ResourceManager.GetString("IDS_SONIC_PROGRESS_VERIFY", resourceCulture);
            }
        }
        
        internal static string IDS_STR_STATUS {
            get {
                return ResourceManager.GetString("IDS_STR_STATUS", resourceCulture);
            }
        }
        
        internal static string IDS_TITLE_INSERTCDDVD {
            get {
                return ResourceManager.GetString("IDS_TITLE_INSERTCDDVD", resourceCulture);
            }
        }
        
        internal static string IDS_TITLE_STARTBACKUP {
            get {
                return ResourceManager.GetString("IDS_TITLE_STARTBACKUP", resourceCulture);
            }
        }
        
        internal static string IDS_TITLE_STARTBACKUP_1 {
            get {
                return ResourceManager.GetString("IDS_TITLE_STARTBACKUP_1", resourceCulture);
            }
        }
        
        internal static string IDS_VERIFY {
            get {
                return ResourceManager.GetString("IDS_VERIFY", resourceCulture);
            }
        }
        
        internal static string IDS_ZIP_COMMENT3 {
            get {
                return ResourceManager.GetString("IDS_ZIP_COMMENT3", resourceCulture);
            }
        }
        
        internal static string IDS_ZIP_COMMENT3_1 {
            get {
                return ResourceManager.GetString("IDS_ZIP_COMMENT3_1", resourceCulture);
            }
        }
    }
}
