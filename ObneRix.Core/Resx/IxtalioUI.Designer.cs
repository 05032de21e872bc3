namespace ObneRix.Core.Resx {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class IxtalioUI {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal IxtalioUI() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ObneRix.Core.Resx.IxtalioUI", typeof(IxtalioUI).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string AboutApplication {
            get {
                return ResourceManager.GetString("AboutApplication", resourceCulture);
            }
        }
        
        public static string AboutAppName {
            get {
                return ResourceManager.GetString("AboutAppName", resourceCulture);
            }
        }
        
        public static string AboutCopyright {
            get {
                return ResourceManager.GetString("AboutCopyright", resourceCulture);
            }
        }
        
        public static string AboutObnerix {
            get {
                return ResourceManager.GetString("AboutObnerix", resourceCulture);
            }
        }
        
        public static string AboutOpenSourceCredits {
            get {
                return ResourceManager.GetString("AboutOpenSourceCredits", resourceCulture);
            }
        }

        public static string AboutOpenSourceCreditsText {
            get {
                return ResourceManager.GetString("AboutOpenSourceCreditsText", resourceCulture);
            }
        }
        
        public static string AboutPrivacyPolicy {
            get {
                return ResourceManager.GetString("AboutPrivacyPolicy", resourceCulture);
            }
        }
        
        public static string AboutPrivacyPolicyUrl {
            get {
                return ResourceManager.GetString("AboutPrivacyPolicyUrl", resourceCulture);
            }
        }
        
        public static string AboutPronunciation {
            get {
                return ResourceManager.GetString("AboutPronunciation", resourceCulture);
            }
        }
        
        public static string AboutSection {
            get {
                return ResourceManager.GetString("AboutSection", resourceCulture);
            }
        }
        
        public static string AboutTermsOfService {
            get {
                return ResourceManager.GetString("AboutTermsOfService", resourceCulture);
            }
        }
        
        public static string AboutTermsOfServiceUrl {
            get {
                return ResourceManager.GetString("AboutTermsOfServiceUrl", resourceCulture);
            }
        }
        
        public static string AboutTitle {
            get {
                return ResourceManager.GetString("AboutTitle", resourceCulture);
            }
        }
        
        public static string AboutVersion {
            get {
                return ResourceManager.GetString("AboutVersion", resourceCulture);
            }
        }

        public static string AccountDeletedSuccess {
            get {
                return ResourceManager.GetString("AccountDeletedSuccess", resourceCulture);
            }
        }
        
        public static string AccountInformation {
            get {
                return ResourceManager.GetString("AccountInformation", resourceCulture);
            }
        }
        
        public static string AccountOptions {
            get {
                return ResourceManager.GetString("AccountOptions", resourceCulture);
            }
        }
        
        public static string AccountSettings {
            get {
                return ResourceManager.GetString("AccountSettings", resourceCulture);
            }
        }
        
        public static string AccountSettingsTitle {
            get {
                return ResourceManager.GetString("AccountSettingsTitle", resourceCulture);
            }
        }

        public static string ActionDeselect {
            get {
                return ResourceManager.GetString("ActionDeselect", resourceCulture);
            }
        }
        
        public static string ActionSelect {
            get {
                return ResourceManager.GetString("ActionSelect", resourceCulture);
            }
        }
        
        public static string AddRule {
            get {
                return ResourceManager.GetString("AddRule", resourceCulture);
            }
        }
        
        public static string AdvancedNetwork {
            get {
                return ResourceManager.GetString("AdvancedNetwork", resourceCulture);
            }
        }
        
        public static string AgreeAndContinue {
            get {
                return ResourceManager.GetString("AgreeAndContinue", resourceCulture);
            }
        }
        
        public static string AlreadyHaveAccount {
            get {
                return ResourceManager.GetString("AlreadyHaveAccount", resourceCulture);
            }
        }
        
        public static string AlreadyHaveAccountLink {
            get {
                return ResourceManager.GetString("AlreadyHaveAccountLink", resourceCulture);
            }
        }
        
        public static string AlreadyHaveAccountQuestion {
            get {
                return ResourceManager.GetString("AlreadyHaveAccountQuestion", resourceCulture);
            }
        }
        
        public static string AlreadyLatestVersion {
            get {
                return ResourceManager.GetString("AlreadyLatestVersion", resourceCulture);
            }
        }
        
        public static string And {
            get {
                return ResourceManager.GetString("And", resourceCulture);
            }
        }
        
        public static string AppDescription {
            get {
                return ResourceManager.GetString("AppDescription", resourceCulture);
            }
        }
        
        public static string AppLanguage {
            get {
                return ResourceManager.GetString("AppLanguage", resourceCulture);
            }
        }
        
        public static string ApplicationSettings {
            get {
                return ResourceManager.GetString("ApplicationSettings", resourceCulture);
            }
        }
        
        public static string ApplicationUpdate {
            get {
                return ResourceManager.GetString("ApplicationUpdate", resourceCulture);
            }
        }
        
        public static string AppName {
            get {
                return ResourceManager.GetString("AppName", resourceCulture);
            }
        }
        
        public static string AppSlogan {
            get {
                return ResourceManager.GetString("AppSlogan", resourceCulture);
            }
        }
        
        public static string Auto {
            get {
                return ResourceManager.GetString("Auto", resourceCulture);
            }
        }
        
        public static string AFRICA {
            get {
                return ResourceManager.GetString("AFRICA", resourceCulture);
            }
        }
        
        public static string AMERICAS {
            get {
                return ResourceManager.GetString("AMERICAS", resourceCulture);
            }
        }
        
        public static string ASIA {
            get {
                return ResourceManager.GetString("ASIA", resourceCulture);
            }
        }
        
        public static string ASIA_PACIFIC {
            get {
                return ResourceManager.GetString("ASIA_PACIFIC", resourceCulture);
            }
        }
        
        public static string CHINA {
            get {
                return ResourceManager.GetString("CHINA", resourceCulture);
            }
        }
        
        public static string EUROPE {
            get {
                return ResourceManager.GetString("EUROPE", resourceCulture);
            }
        }
        
        public static string IRAN {
            get {
                return ResourceManager.GetString("IRAN", resourceCulture);
            }
        }
        
        public static string Region_Asia {
            get {
                return ResourceManager.GetString("Region_Asia", resourceCulture);
            }
        }
        
        public static string Region_Europe {
            get {
                return ResourceManager.GetString("Region_Europe", resourceCulture);
            }
        }
        
        public static string Region_NorthAmerica {
            get {
                return ResourceManager.GetString("Region_NorthAmerica", resourceCulture);
            }
        }
        
        public static string Region_SouthAmerica {
            get {
                return ResourceManager.GetString("Region_SouthAmerica", resourceCulture);
            }
        }
        
        public static string Region_Oceania {
            get {
                return ResourceManager.GetString("Region_Oceania", resourceCulture);
            }
        }
        
        public static string Region_Africa {
            get {
                return ResourceManager.GetString("Region_Africa", resourceCulture);
            }
        }
        
        public static string Region_Other {
            get {
                return ResourceManager.GetString("Region_Other", resourceCulture);
            }
        }
        
        public static string REGION_DESCRIPTION_AFRICA {
            get {
                return ResourceManager.GetString("REGION_DESCRIPTION_AFRICA", resourceCulture);
            }
        }
        
        public static string REGION_DESCRIPTION_AMERICAS {
            get {
                return ResourceManager.GetString("REGION_DESCRIPTION_AMERICAS", resourceCulture);
            }
        }
        
        public static string REGION_DESCRIPTION_ASIA {
            get {
                return ResourceManager.GetString("REGION_DESCRIPTION_ASIA", resourceCulture);
            }
        }
        
        public static string REGION_DESCRIPTION_ASIA_PACIFIC {
            get {
                return ResourceManager.GetString("REGION_DESCRIPTION_ASIA_PACIFIC", resourceCulture);
            }
        }
        
        public static string REGION_DESCRIPTION_CHINA {
            get {
                return ResourceManager.GetString("REGION_DESCRIPTION_CHINA", resourceCulture);
            }
        }
        
        public static string REGION_DESCRIPTION_EUROPE {
            get {
                return ResourceManager.GetString("REGION_DESCRIPTION_EUROPE", resourceCulture);
            }
        }
        
        public static string REGION_DESCRIPTION_IRAN {
            get {
                return ResourceManager.GetString("REGION_DESCRIPTION_IRAN", resourceCulture);
            }
        }
        
        public static string REGION_DESCRIPTION_RUSSIA {
            get {
                return ResourceManager.GetString("REGION_DESCRIPTION_RUSSIA", resourceCulture);
            }
        }
        
        public static string RUSSIA {
            get {
                return ResourceManager.GetString("RUSSIA", resourceCulture);
            }
        }
        
        public static string AvailableServers {
            get {
                return ResourceManager.GetString("AvailableServers", resourceCulture);
            }
        }
        
        public static string Back {
            get {
                return ResourceManager.GetString("Back", resourceCulture);
            }
        }
        
        public static string Bind {
            get {
                return ResourceManager.GetString("Bind", resourceCulture);
            }
        }
        
        public static string BindEmail {
            get {
                return ResourceManager.GetString("BindEmail", resourceCulture);
            }
        }
        
        public static string BindEmailSuccess {
            get {
                return ResourceManager.GetString("BindEmailSuccess", resourceCulture);
            }
        }

        public static string BindEmailTip {
            get {
                return ResourceManager.GetString("BindEmailTip", resourceCulture);
            }
        }
        
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        
        public static string CancelSubscription {
            get {
                return ResourceManager.GetString("CancelSubscription", resourceCulture);
            }
        }
        
        public static string CannotConnectToServer {
            get {
                return ResourceManager.GetString("CannotConnectToServer", resourceCulture);
            }
        }
        
        public static string CannotOpenPlayStore {
            get {
                return ResourceManager.GetString("CannotOpenPlayStore", resourceCulture);
            }
        }

        public static string Change {
            get {
                return ResourceManager.GetString("Change", resourceCulture);
            }
        }
        
        public static string ChangeNetworkRegion {
            get {
                return ResourceManager.GetString("ChangeNetworkRegion", resourceCulture);
            }
        }
        
        public static string ChangeNetworkRegionMessage {
            get {
                return ResourceManager.GetString("ChangeNetworkRegionMessage", resourceCulture);
            }
        }
        
        public static string ChangePassword {
            get {
                return ResourceManager.GetString("ChangePassword", resourceCulture);
            }
        }
        
        public static string ChangePasswordDescription {
            get {
                return ResourceManager.GetString("ChangePasswordDescription", resourceCulture);
            }
        }
        
        public static string ChangePasswordTitle {
            get {
                return ResourceManager.GetString("ChangePasswordTitle", resourceCulture);
            }
        }
        
        public static string Check {
            get {
                return ResourceManager.GetString("Check", resourceCulture);
            }
        }
        
        public static string Checked {
            get {
                return ResourceManager.GetString("Checked", resourceCulture);
            }
        }
        
        public static string CheckForUpdates {
            get {
                return ResourceManager.GetString("CheckForUpdates", resourceCulture);
            }
        }
        
        public static string CodeEmptyError {
            get {
                return ResourceManager.GetString("CodeEmptyError", resourceCulture);
            }
        }
        
        public static string ColorScheme {
            get {
                return ResourceManager.GetString("ColorScheme", resourceCulture);
            }
        }
        
        public static string Confirm {
            get {
                return ResourceManager.GetString("Confirm", resourceCulture);
            }
        }
        
        public static string ConfirmChange {
            get {
                return ResourceManager.GetString("ConfirmChange", resourceCulture);
            }
        }
        
        public static string ConfirmNewPassword {
            get {
                return ResourceManager.GetString("ConfirmNewPassword", resourceCulture);
            }
        }

        public static string ConfirmPasswordLabel {
            get {
                return ResourceManager.GetString("ConfirmPasswordLabel", resourceCulture);
            }
        }
        
        public static string ConfirmPasswordPlaceholder {
            get {
                return ResourceManager.GetString("ConfirmPasswordPlaceholder", resourceCulture);
            }
        }
        
        public static string ConfirmRegionSwitchContent {
            get {
                return ResourceManager.GetString("ConfirmRegionSwitchContent", resourceCulture);
            }
        }
        
        public static string ConfirmRegionSwitchMessage {
            get {
                return ResourceManager.GetString("ConfirmRegionSwitchMessage", resourceCulture);
            }
        }
        
        public static string ConfirmRegionSwitchTitle {
            get {
                return ResourceManager.GetString("ConfirmRegionSwitchTitle", resourceCulture);
            }
        }
        
        public static string ConnectionModeTitle {
            get {
                return ResourceManager.GetString("ConnectionModeTitle", resourceCulture);
            }
        }
        
        public static string ConntionStatusConnected {
            get {
                return ResourceManager.GetString("ConntionStatusConnected", resourceCulture);
            }
        }
        
        public static string ConntionStatusConnecting {
            get {
                return ResourceManager.GetString("ConntionStatusConnecting", resourceCulture);
            }
        }

        public static string ConntionStatusDisconnected {
            get {
                return ResourceManager.GetString("ConntionStatusDisconnected", resourceCulture);
            }
        }
        
        public static string ConntionStatusDisconnecting {
            get {
                return ResourceManager.GetString("ConntionStatusDisconnecting", resourceCulture);
            }
        }
        
        public static string ConntionStatusProfileFetching {
            get {
                return ResourceManager.GetString("ConntionStatusProfileFetching", resourceCulture);
            }
        }
        
        public static string ConntionStatusProfileLoaded {
            get {
                return ResourceManager.GetString("ConntionStatusProfileLoaded", resourceCulture);
            }
        }
        
        public static string ConntionStatusProfileLoadFailed {
            get {
                return ResourceManager.GetString("ConntionStatusProfileLoadFailed", resourceCulture);
            }
        }
        
        public static string ConntionStatusProfileSaved {
            get {
                return ResourceManager.GetString("ConntionStatusProfileSaved", resourceCulture);
            }
        }
        
        public static string ConntionStatusTunCreateFailed {
            get {
                return ResourceManager.GetString("ConntionStatusTunCreateFailed", resourceCulture);
            }
        }

        public static string ContactSupport {
            get {
                return ResourceManager.GetString("ContactSupport", resourceCulture);
            }
        }
        
        public static string ContentDescriptionAppIcon {
            get {
                return ResourceManager.GetString("ContentDescriptionAppIcon", resourceCulture);
            }
        }
        
        public static string ContinueWithApple {
            get {
                return ResourceManager.GetString("ContinueWithApple", resourceCulture);
            }
        }
        
        public static string ContinueWithGoogle {
            get {
                return ResourceManager.GetString("ContinueWithGoogle", resourceCulture);
            }
        }
        
        public static string CreateAccount {
            get {
                return ResourceManager.GetString("CreateAccount", resourceCulture);
            }
        }
        
        public static string CreateAccountSubtitle {
            get {
                return ResourceManager.GetString("CreateAccountSubtitle", resourceCulture);
            }
        }

        public static string CreateAccountTitle {
            get {
                return ResourceManager.GetString("CreateAccountTitle", resourceCulture);
            }
        }
        
        public static string CreateNewAccount {
            get {
                return ResourceManager.GetString("CreateNewAccount", resourceCulture);
            }
        }

        public static string CurrentPasswordPlaceholder {
            get {
                return ResourceManager.GetString("CurrentPasswordPlaceholder", resourceCulture);
            }
        }
        
        public static string CurrentVersion {
            get {
                return ResourceManager.GetString("CurrentVersion", resourceCulture);
            }
        }

        public static string DangerZone {
            get {
                return ResourceManager.GetString("DangerZone", resourceCulture);
            }
        }
        
        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        public static string DeleteAccount {
            get {
                return ResourceManager.GetString("DeleteAccount", resourceCulture);
            }
        }
        
        public static string DeleteAccountDescription {
            get {
                return ResourceManager.GetString("DeleteAccountDescription", resourceCulture);
            }
        }

        public static string DeleteAccountTitle {
            get {
                return ResourceManager.GetString("DeleteAccountTitle", resourceCulture);
            }
        }
        
        public static string DeleteAccountWarning {
            get {
                return ResourceManager.GetString("DeleteAccountWarning", resourceCulture);
            }
        }
        
        public static string DeleteAccountWarningMessage {
            get {
                return ResourceManager.GetString("DeleteAccountWarningMessage", resourceCulture);
            }
        }
        
        public static string Disabled {
            get {
                return ResourceManager.GetString("Disabled", resourceCulture);
            }
        }
        
        public static string DownloadAndInstallUpdate {
            get {
                return ResourceManager.GetString("DownloadAndInstallUpdate", resourceCulture);
            }
        }
        
        public static string DrawerAbout {
            get {
                return ResourceManager.GetString("DrawerAbout", resourceCulture);
            }
        }
        
        public static string DrawerAccountSetting {
            get {
                return ResourceManager.GetString("DrawerAccountSetting", resourceCulture);
            }
        }
        
        public static string DrawerFreeAccess {
            get {
                return ResourceManager.GetString("DrawerFreeAccess", resourceCulture);
            }
        }

        public static string DrawerHelpCenter {
            get {
                return ResourceManager.GetString("DrawerHelpCenter", resourceCulture);
            }
        }
        
        public static string DrawerPremiumPrivileges {
            get {
                return ResourceManager.GetString("DrawerPremiumPrivileges", resourceCulture);
            }
        }
        
        public static string DrawerSettings {
            get {
                return ResourceManager.GetString("DrawerSettings", resourceCulture);
            }
        }
        
        public static string DrawerSignOut {
            get {
                return ResourceManager.GetString("DrawerSignOut", resourceCulture);
            }
        }
        
        public static string DrawerSubmitFeedback {
            get {
                return ResourceManager.GetString("DrawerSubmitFeedback", resourceCulture);
            }
        }
        
        public static string DrawerUserAvatar {
            get {
                return ResourceManager.GetString("DrawerUserAvatar", resourceCulture);
            }
        }

        public static string DrawerValidThru {
            get {
                return ResourceManager.GetString("DrawerValidThru", resourceCulture);
            }
        }
        
        public static string EmailAddress {
            get {
                return ResourceManager.GetString("EmailAddress", resourceCulture);
            }
        }
        
        public static string EmailIcon {
            get {
                return ResourceManager.GetString("EmailIcon", resourceCulture);
            }
        }
        
        public static string EmailLabel {
            get {
                return ResourceManager.GetString("EmailLabel", resourceCulture);
            }
        }
        
        public static string EmailPlaceholder {
            get {
                return ResourceManager.GetString("EmailPlaceholder", resourceCulture);
            }
        }
        
        public static string EmailSendingFailed {
            get {
                return ResourceManager.GetString("EmailSendingFailed", resourceCulture);
            }
        }
        
        public static string Enabled {
            get {
                return ResourceManager.GetString("Enabled", resourceCulture);
            }
        }
        
        public static string EnterEmailAddress {
            get {
                return ResourceManager.GetString("EnterEmailAddress", resourceCulture);
            }
        }
        
        public static string EnterVerificationCode {
            get {
                return ResourceManager.GetString("EnterVerificationCode", resourceCulture);
            }
        }
        
        public static string EnterVerifyCode {
            get {
                return ResourceManager.GetString("EnterVerifyCode", resourceCulture);
            }
        }

        public static string ErrorAccountDeleteFailed {
            get {
                return ResourceManager.GetString("ErrorAccountDeleteFailed", resourceCulture);
            }
        }
        
        public static string ErrorChangePasswordFailed {
            get {
                return ResourceManager.GetString("ErrorChangePasswordFailed", resourceCulture);
            }
        }
        
        public static string ErrorConfirmDeleteFailed {
            get {
                return ResourceManager.GetString("ErrorConfirmDeleteFailed", resourceCulture);
            }
        }
        
        public static string ErrorGettingGoogleCredential {
            get {
                return ResourceManager.GetString("ErrorGettingGoogleCredential", resourceCulture);
            }
        }
        
        public static string ErrorInvalidEmail {
            get {
                return ResourceManager.GetString("ErrorInvalidEmail", resourceCulture);
            }
        }
        
        public static string ErrorPasswordEmpty {
            get {
                return ResourceManager.GetString("ErrorPasswordEmpty", resourceCulture);
            }
        }
        
        public static string ErrorPasswordSame {
            get {
                return ResourceManager.GetString("ErrorPasswordSame", resourceCulture);
            }
        }
        
        public static string ErrorPasswordTooShort {
            get {
                return ResourceManager.GetString("ErrorPasswordTooShort", resourceCulture);
            }
        }
        
        public static string ErrorSavingUserInfo {
            get {
                return ResourceManager.GetString("ErrorSavingUserInfo", resourceCulture);
            }
        }
        
        public static string ErrorTitle {
            get {
                return ResourceManager.GetString("ErrorTitle", resourceCulture);
            }
        }

        public static string ErrorUnknown {
            get {
                return ResourceManager.GetString("ErrorUnknown", resourceCulture);
            }
        }
        
        public static string ErrorVerifyCodeEmpty {
            get {
                return ResourceManager.GetString("ErrorVerifyCodeEmpty", resourceCulture);
            }
        }
        
        public static string ErrorVerifyCodeLength {
            get {
                return ResourceManager.GetString("ErrorVerifyCodeLength", resourceCulture);
            }
        }
        
        public static string Exit {
            get {
                return ResourceManager.GetString("Exit", resourceCulture);
            }
        }
        
        public static string ExternalControlActivity {
            get {
                return ResourceManager.GetString("ExternalControlActivity", resourceCulture);
            }
        }
        
        public static string FailedToRunCore {
            get {
                return ResourceManager.GetString("FailedToRunCore", resourceCulture);
            }
        }
        
        public static string FeedbackDialogDescription {
            get {
                return ResourceManager.GetString("FeedbackDialogDescription", resourceCulture);
            }
        }

        public static string FeedbackDialogTitle {
            get {
                return ResourceManager.GetString("FeedbackDialogTitle", resourceCulture);
            }
        }
        
        public static string FeedbackPrivacyNotice {
            get {
                return ResourceManager.GetString("FeedbackPrivacyNotice", resourceCulture);
            }
        }
        
        public static string FeedbackSubmitButton {
            get {
                return ResourceManager.GetString("FeedbackSubmitButton", resourceCulture);
            }
        }
        
        public static string FeedbackSubmitSuccess {
            get {
                return ResourceManager.GetString("FeedbackSubmitSuccess", resourceCulture);
            }
        }
        
        public static string FeedbackTextWatermark {
            get {
                return ResourceManager.GetString("FeedbackTextWatermark", resourceCulture);
            }
        }
        
        public static string FileManagerMissing {
            get {
                return ResourceManager.GetString("FileManagerMissing", resourceCulture);
            }
        }
        
        public static string ForgotPassword {
            get {
                return ResourceManager.GetString("ForgotPassword", resourceCulture);
            }
        }
        
        public static string ForgotPasswordLink {
            get {
                return ResourceManager.GetString("ForgotPasswordLink", resourceCulture);
            }
        }
        
        public static string ForgotPasswordTitle {
            get {
                return ResourceManager.GetString("ForgotPasswordTitle", resourceCulture);
            }
        }
        
        public static string FrequentlyAskedQuestions {
            get {
                return ResourceManager.GetString("FrequentlyAskedQuestions", resourceCulture);
            }
        }
        
        public static string GettingStarted {
            get {
                return ResourceManager.GetString("GettingStarted", resourceCulture);
            }
        }
        
        public static string GoogleLogo {
            get {
                return ResourceManager.GetString("GoogleLogo", resourceCulture);
            }
        }
        
        public static string GoogleSignInCancelled {
            get {
                return ResourceManager.GetString("GoogleSignInCancelled", resourceCulture);
            }
        }
        
        public static string GoogleSignInDeveloperError {
            get {
                return ResourceManager.GetString("GoogleSignInDeveloperError", resourceCulture);
            }
        }
        
        public static string GoogleSignInError {
            get {
                return ResourceManager.GetString("GoogleSignInError", resourceCulture);
            }
        }
        
        public static string GoogleSignInFailed {
            get {
                return ResourceManager.GetString("GoogleSignInFailed", resourceCulture);
            }
        }
        
        public static string GoogleSignInInProgress {
            get {
                return ResourceManager.GetString("GoogleSignInInProgress", resourceCulture);
            }
        }
        
        public static string GoogleSignInNetworkError {
            get {
                return ResourceManager.GetString("GoogleSignInNetworkError", resourceCulture);
            }
        }
        
        public static string GoogleSignInTokenError {
            get {
                return ResourceManager.GetString("GoogleSignInTokenError", resourceCulture);
            }
        }
        
        public static string GoogleSignInUnknownError {
            get {
                return ResourceManager.GetString("GoogleSignInUnknownError", resourceCulture);
            }
        }
        
        public static string GroupSelectedTitle {
            get {
                return ResourceManager.GetString("GroupSelectedTitle", resourceCulture);
            }
        }
        
        public static string HelpCenter {
            get {
                return ResourceManager.GetString("HelpCenter", resourceCulture);
            }
        }
        
        public static string HelpCenterBack {
            get {
                return ResourceManager.GetString("HelpCenterBack", resourceCulture);
            }
        }
        
        public static string HelpCenterCancelSubscription {
            get {
                return ResourceManager.GetString("HelpCenterCancelSubscription", resourceCulture);
            }
        }
        
        public static string HelpCenterContactSupport {
            get {
                return ResourceManager.GetString("HelpCenterContactSupport", resourceCulture);
            }
        }

        public static string HelpCenterFaq {
            get {
                return ResourceManager.GetString("HelpCenterFaq", resourceCulture);
            }
        }
        
        public static string HelpCenterHelpCenter {
            get {
                return ResourceManager.GetString("HelpCenterHelpCenter", resourceCulture);
            }
        }
        
        public static string HelpCenterHowCanWeHelp {
            get {
                return ResourceManager.GetString("HelpCenterHowCanWeHelp", resourceCulture);
            }
        }
        
        public static string HelpCenterMissingPurchase {
            get {
                return ResourceManager.GetString("HelpCenterMissingPurchase", resourceCulture);
            }
        }
        
        public static string HelpCenterRequestRefund {
            get {
                return ResourceManager.GetString("HelpCenterRequestRefund", resourceCulture);
            }
        }
        
        public static string HelpCenterSection {
            get {
                return ResourceManager.GetString("HelpCenterSection", resourceCulture);
            }
        }
        
        public static string HelpCenterSubmitFeedback {
            get {
                return ResourceManager.GetString("HelpCenterSubmitFeedback", resourceCulture);
            }
        }
        
        public static string HelpCenterTitle {
            get {
                return ResourceManager.GetString("HelpCenterTitle", resourceCulture);
            }
        }

        public static string HomeAccount {
            get {
                return ResourceManager.GetString("HomeAccount", resourceCulture);
            }
        }
        
        public static string HomeGeneral {
            get {
                return ResourceManager.GetString("HomeGeneral", resourceCulture);
            }
        }
        
        public static string HomeTitle {
            get {
                return ResourceManager.GetString("HomeTitle", resourceCulture);
            }
        }
        
        public static string LandingAppDescription {
            get {
                return ResourceManager.GetString("LandingAppDescription", resourceCulture);
            }
        }
        
        public static string LandingSignUp {
            get {
                return ResourceManager.GetString("LandingSignUp", resourceCulture);
            }
        }
        
        public static string LandingVpnLogo {
            get {
                return ResourceManager.GetString("LandingVpnLogo", resourceCulture);
            }
        }
        
        public static string LanguageArabic {
            get {
                return ResourceManager.GetString("LanguageArabic", resourceCulture);
            }
        }
        
        public static string LanguageChineseSimplified {
            get {
                return ResourceManager.GetString("LanguageChineseSimplified", resourceCulture);
            }
        }
        
        public static string LanguageChineseTraditional {
            get {
                return ResourceManager.GetString("LanguageChineseTraditional", resourceCulture);
            }
        }
        
        public static string LanguageEnglish {
            get {
                return ResourceManager.GetString("LanguageEnglish", resourceCulture);
            }
        }
        
        public static string LanguageFrench {
            get {
                return ResourceManager.GetString("LanguageFrench", resourceCulture);
            }
        }
        
        public static string LanguageHindi {
            get {
                return ResourceManager.GetString("LanguageHindi", resourceCulture);
            }
        }
        
        public static string LanguageJapanese {
            get {
                return ResourceManager.GetString("LanguageJapanese", resourceCulture);
            }
        }
        
        public static string LanguageRussian {
            get {
                return ResourceManager.GetString("LanguageRussian", resourceCulture);
            }
        }
        
        public static string LanguageSpanish {
            get {
                return ResourceManager.GetString("LanguageSpanish", resourceCulture);
            }
        }

        public static string LaunchAtLogin {
            get {
                return ResourceManager.GetString("LaunchAtLogin", resourceCulture);
            }
        }
        
        public static string LaunchNameIxtalio {
            get {
                return ResourceManager.GetString("LaunchNameIxtalio", resourceCulture);
            }
        }
        
        public static string Legal {
            get {
                return ResourceManager.GetString("Legal", resourceCulture);
            }
        }
        
        public static string Loading {
            get {
                return ResourceManager.GetString("Loading", resourceCulture);
            }
        }
        
        public static string LoadingConfiguration {
            get {
                return ResourceManager.GetString("LoadingConfiguration", resourceCulture);
            }
        }
        
        public static string LocalNetworkRegion {
            get {
                return ResourceManager.GetString("LocalNetworkRegion", resourceCulture);
            }
        }
        
        public static string LocationPermissionBackgroundDescription {
            get {
                return ResourceManager.GetString("LocationPermissionBackgroundDescription", resourceCulture);
            }
        }
        
        public static string LocationPermissionDescription {
            get {
                return ResourceManager.GetString("LocationPermissionDescription", resourceCulture);
            }
        }
        
        public static string LocationPermissionTitle {
            get {
                return ResourceManager.GetString("LocationPermissionTitle", resourceCulture);
            }
        }
        
        public static string LoginBack {
            get {
                return ResourceManager.GetString("LoginBack", resourceCulture);
            }
        }
        
        public static string LoginButton {
            get {
                return ResourceManager.GetString("LoginButton", resourceCulture);
            }
        }
        
        public static string LoginEmailSubtitle {
            get {
                return ResourceManager.GetString("LoginEmailSubtitle", resourceCulture);
            }
        }
        
        public static string LoginEmailTitle {
            get {
                return ResourceManager.GetString("LoginEmailTitle", resourceCulture);
            }
        }
        
        public static string LoginFailed {
            get {
                return ResourceManager.GetString("LoginFailed", resourceCulture);
            }
        }
        
        public static string LoginForgotPassword {
            get {
                return ResourceManager.GetString("LoginForgotPassword", resourceCulture);
            }
        }
        
        public static string LoginInProgress {
            get {
                return ResourceManager.GetString("LoginInProgress", resourceCulture);
            }
        }
        
        public static string LoginPasswordIcon {
            get {
                return ResourceManager.GetString("LoginPasswordIcon", resourceCulture);
            }
        }
        
        public static string LoginPasswordLabel {
            get {
                return ResourceManager.GetString("LoginPasswordLabel", resourceCulture);
            }
        }
        
        public static string LoginSubtitle {
            get {
                return ResourceManager.GetString("LoginSubtitle", resourceCulture);
            }
        }
        
        public static string LoginTitle {
            get {
                return ResourceManager.GetString("LoginTitle", resourceCulture);
            }
        }
        
        public static string LoginTogglePassword {
            get {
                return ResourceManager.GetString("LoginTogglePassword", resourceCulture);
            }
        }
        
        public static string LoginUsernameIcon {
            get {
                return ResourceManager.GetString("LoginUsernameIcon", resourceCulture);
            }
        }
        
        public static string LoginUsernameLabel {
            get {
                return ResourceManager.GetString("LoginUsernameLabel", resourceCulture);
            }
        }
        
        public static string LoginWelcomeBack {
            get {
                return ResourceManager.GetString("LoginWelcomeBack", resourceCulture);
            }
        }
        
        public static string LogOut {
            get {
                return ResourceManager.GetString("LogOut", resourceCulture);
            }
        }
        
        public static string ManageSubscription {
            get {
                return ResourceManager.GetString("ManageSubscription", resourceCulture);
            }
        }
        
        public static string MemberFree {
            get {
                return ResourceManager.GetString("MemberFree", resourceCulture);
            }
        }

        public static string MemberPaid {
            get {
                return ResourceManager.GetString("MemberPaid", resourceCulture);
            }
        }
        
        public static string Membership {
            get {
                return ResourceManager.GetString("Membership", resourceCulture);
            }
        }
        
        public static string MembershipTitle {
            get {
                return ResourceManager.GetString("MembershipTitle", resourceCulture);
            }
        }
        
        public static string MenuAboutIxtalio {
            get {
                return ResourceManager.GetString("MenuAboutIxtalio", resourceCulture);
            }
        }
        
        public static string MenuAccount {
            get {
                return ResourceManager.GetString("MenuAccount", resourceCulture);
            }
        }
        
        public static string MenuDelete {
            get {
                return ResourceManager.GetString("MenuDelete", resourceCulture);
            }
        }
        
        public static string MenuFormat {
            get {
                return ResourceManager.GetString("MenuFormat", resourceCulture);
            }
        }
        
        public static string MenuHelpCenter {
            get {
                return ResourceManager.GetString("MenuHelpCenter", resourceCulture);
            }
        }
        
        public static string MenuHome {
            get {
                return ResourceManager.GetString("MenuHome", resourceCulture);
            }
        }
        
        public static string MenuRedo {
            get {
                return ResourceManager.GetString("MenuRedo", resourceCulture);
            }
        }

        public static string MenuSettings {
            get {
                return ResourceManager.GetString("MenuSettings", resourceCulture);
            }
        }
        
        public static string MenuShare {
            get {
                return ResourceManager.GetString("MenuShare", resourceCulture);
            }
        }
        
        public static string MenuSubscriptionPlans {
            get {
                return ResourceManager.GetString("MenuSubscriptionPlans", resourceCulture);
            }
        }
        
        public static string MenuUndo {
            get {
                return ResourceManager.GetString("MenuUndo", resourceCulture);
            }
        }
        
        public static string MissingNotificationPermissionTitle {
            get {
                return ResourceManager.GetString("MissingNotificationPermissionTitle", resourceCulture);
            }
        } 
        
        public static string MissingPurchase {
            get {
                return ResourceManager.GetString("MissingPurchase", resourceCulture);
            }
        }
        
        public static string MissingVpnPermissionTitle {
            get {
                return ResourceManager.GetString("MissingVpnPermissionTitle", resourceCulture);
            }
        }
        
        public static string NetworkError {
            get {
                return ResourceManager.GetString("NetworkError", resourceCulture);
            }
        }

        public static string NetworkSetting {
            get {
                return ResourceManager.GetString("NetworkSetting", resourceCulture);
            }
        }
        
        public static string NetworkTimeout {
            get {
                return ResourceManager.GetString("NetworkTimeout", resourceCulture);
            }
        }
        
        public static string NewPasswordPlaceholder {
            get {
                return ResourceManager.GetString("NewPasswordPlaceholder", resourceCulture);
            }
        }

        public static string NewProfile {
            get {
                return ResourceManager.GetString("NewProfile", resourceCulture);
            }
        }
        
        public static string NewVersionAvailable {
            get {
                return ResourceManager.GetString("NewVersionAvailable", resourceCulture);
            }
        }
        
        public static string NextStep {
            get {
                return ResourceManager.GetString("NextStep", resourceCulture);
            }
        }
        
        public static string NodeList {
            get {
                return ResourceManager.GetString("NodeList", resourceCulture);
            }
        }
        
        public static string Rules {
            get {
                return ResourceManager.GetString("Rules", resourceCulture);
            }
        }
        
        public static string Nodes {
            get {
                return ResourceManager.GetString("Nodes", resourceCulture);
            }
        }
        
        public static string NodesTitle {
            get {
                return ResourceManager.GetString("NodesTitle", resourceCulture);
            }
        }
        
        public static string NoThanks {
            get {
                return ResourceManager.GetString("NoThanks", resourceCulture);
            }
        }
        
        public static string Ok {
            get {
                return ResourceManager.GetString("Ok", resourceCulture);
            }
        }
        
        public static string OpenSettings {
            get {
                return ResourceManager.GetString("OpenSettings", resourceCulture);
            }
        }
        
        public static string OpenSourceCredits {
            get {
                return ResourceManager.GetString("OpenSourceCredits", resourceCulture);
            }
        }
        
        public static string OpenSourceCreditsDescription {
            get {
                return ResourceManager.GetString("OpenSourceCreditsDescription", resourceCulture);
            }
        }
        
        public static string OpenSourceCreditsTitle {
            get {
                return ResourceManager.GetString("OpenSourceCreditsTitle", resourceCulture);
            }
        }
        
        public static string Password {
            get {
                return ResourceManager.GetString("Password", resourceCulture);
            }
        }
        
        public static string PasswordChangedSuccess {
            get {
                return ResourceManager.GetString("PasswordChangedSuccess", resourceCulture);
            }
        }
        
        public static string PasswordIcon {
            get {
                return ResourceManager.GetString("PasswordIcon", resourceCulture);
            }
        }
        
        public static string PasswordLabel {
            get {
                return ResourceManager.GetString("PasswordLabel", resourceCulture);
            }
        }
        
        public static string PasswordPlaceholder {
            get {
                return ResourceManager.GetString("PasswordPlaceholder", resourceCulture);
            }
        }
        
        public static string PasswordResetEmailInstructions {
            get {
                return ResourceManager.GetString("PasswordResetEmailInstructions", resourceCulture);
            }
        }
        
        public static string PasswordResetEmailSent {
            get {
                return ResourceManager.GetString("PasswordResetEmailSent", resourceCulture);
            }
        }
        
        public static string PerAppProxyDescription {
            get {
                return ResourceManager.GetString("PerAppProxyDescription", resourceCulture);
            }
        }
        
        public static string PerAppProxyModeExcludeDescription {
            get {
                return ResourceManager.GetString("PerAppProxyModeExcludeDescription", resourceCulture);
            }
        }
        
        public static string PerAppProxyUpdateOnChange {
            get {
                return ResourceManager.GetString("PerAppProxyUpdateOnChange", resourceCulture);
            }
        }

        public static string PerMonth {
            get {
                return ResourceManager.GetString("PerMonth", resourceCulture);
            }
        }
        
        public static string PlanScreenBenefitAccess {
            get {
                return ResourceManager.GetString("PlanScreenBenefitAccess", resourceCulture);
            }
        }
        
        public static string PlanScreenBenefitDevices {
            get {
                return ResourceManager.GetString("PlanScreenBenefitDevices", resourceCulture);
            }
        }
        
        public static string PlanScreenBenefitSpeed {
            get {
                return ResourceManager.GetString("PlanScreenBenefitSpeed", resourceCulture);
            }
        }

        public static string PlanScreenBenefitSupport {
            get {
                return ResourceManager.GetString("PlanScreenBenefitSupport", resourceCulture);
            }
        }
        
        public static string PlanScreenBenefitTraffic {
            get {
                return ResourceManager.GetString("PlanScreenBenefitTraffic", resourceCulture);
            }
        }
        
        public static string PlanScreenErrorTitle {
            get {
                return ResourceManager.GetString("PlanScreenErrorTitle", resourceCulture);
            }
        }
        
        public static string PlanScreenLoading {
            get {
                return ResourceManager.GetString("PlanScreenLoading", resourceCulture);
            }
        }
        
        public static string PlanScreenMembershipBenefits {
            get {
                return ResourceManager.GetString("PlanScreenMembershipBenefits", resourceCulture);
            }
        }
        
        public static string PlanScreenRetry {
            get {
                return ResourceManager.GetString("PlanScreenRetry", resourceCulture);
            }
        }

        public static string PlanScreenSectionTitle {
            get {
                return ResourceManager.GetString("PlanScreenSectionTitle", resourceCulture);
            }
        }
        
        public static string PlanScreenSubscribe {
            get {
                return ResourceManager.GetString("PlanScreenSubscribe", resourceCulture);
            }
        }
        
        public static string PlanScreenTermsAgreement {
            get {
                return ResourceManager.GetString("PlanScreenTermsAgreement", resourceCulture);
            }
        }
        
        public static string PlanScreenTermsAnd {
            get {
                return ResourceManager.GetString("PlanScreenTermsAnd", resourceCulture);
            }
        }
        
        public static string PlanScreenTitle {
            get {
                return ResourceManager.GetString("PlanScreenTitle", resourceCulture);
            }
        }

        public static string PleaseVisitWebsite {
            get {
                return ResourceManager.GetString("PleaseVisitWebsite", resourceCulture);
            }
        }
        
        public static string PrivacyPolicy {
            get {
                return ResourceManager.GetString("PrivacyPolicy", resourceCulture);
            }
        }
        
        public static string Projects {
            get {
                return ResourceManager.GetString("Projects", resourceCulture);
            }
        }
        
        public static string PronouncedAsIxtalio {
            get {
                return ResourceManager.GetString("PronouncedAsIxtalio", resourceCulture);
            }
        }
        
        public static string ProxyModeDirect {
            get {
                return ResourceManager.GetString("ProxyModeDirect", resourceCulture);
            }
        }
        
        public static string ProxyModeGlobal {
            get {
                return ResourceManager.GetString("ProxyModeGlobal", resourceCulture);
            }
        }
        
        public static string ProxyModeRule {
            get {
                return ResourceManager.GetString("ProxyModeRule", resourceCulture);
            }
        }
        
        public static string QuickToggle {
            get {
                return ResourceManager.GetString("QuickToggle", resourceCulture);
            }
        }
        
        public static string Refresh {
            get {
                return ResourceManager.GetString("Refresh", resourceCulture);
            }
        }
        
        public static string RefreshNodeLatency {
            get {
                return ResourceManager.GetString("RefreshNodeLatency", resourceCulture);
            }
        }
        
        public static string RefundPolicy {
            get {
                return ResourceManager.GetString("RefundPolicy", resourceCulture);
            }
        }
        
        public static string Region {
            get {
                return ResourceManager.GetString("Region", resourceCulture);
            }
        }
        
        public static string RegionAmericas {
            get {
                return ResourceManager.GetString("RegionAmericas", resourceCulture);
            }
        }
        
        public static string RegionAmericasShort {
            get {
                return ResourceManager.GetString("RegionAmericasShort", resourceCulture);
            }
        }
        
        public static string RegionAsia {
            get {
                return ResourceManager.GetString("RegionAsia", resourceCulture);
            }
        }
        
        public static string RegionAsiaShort {
            get {
                return ResourceManager.GetString("RegionAsiaShort", resourceCulture);
            }
        }
        
        public static string RegionChina {
            get {
                return ResourceManager.GetString("RegionChina", resourceCulture);
            }
        }
        
        public static string RegionChinaShort {
            get {
                return ResourceManager.GetString("RegionChinaShort", resourceCulture);
            }
        }
        
        public static string RegionEurope {
            get {
                return ResourceManager.GetString("RegionEurope", resourceCulture);
            }
        }
        
        public static string RegionEuropeShort {
            get {
                return ResourceManager.GetString("RegionEuropeShort", resourceCulture);
            }
        }
        
        public static string RegionLabel {
            get {
                return ResourceManager.GetString("RegionLabel", resourceCulture);
            }
        }
        
        public static string RegionSelect {
            get {
                return ResourceManager.GetString("RegionSelect", resourceCulture);
            }
        }
        
        public static string RegisterButton {
            get {
                return ResourceManager.GetString("RegisterButton", resourceCulture);
            }
        }
        
        public static string RegisterInProgress {
            get {
                return ResourceManager.GetString("RegisterInProgress", resourceCulture);
            }
        }
        
        public static string RegistrationInstructions {
            get {
                return ResourceManager.GetString("RegistrationInstructions", resourceCulture);
            }
        }

        public static string Renew {
            get {
                return ResourceManager.GetString("Renew", resourceCulture);
            }
        }
        
        public static string RequestRefund {
            get {
                return ResourceManager.GetString("RequestRefund", resourceCulture);
            }
        }
        
        public static string RequireFailed {
            get {
                return ResourceManager.GetString("RequireFailed", resourceCulture);
            }
        }
        
        public static string Reset {
            get {
                return ResourceManager.GetString("Reset", resourceCulture);
            }
        }

        public static string ResetPasswordInstructions {
            get {
                return ResourceManager.GetString("ResetPasswordInstructions", resourceCulture);
            }
        }
        
        public static string ResetPasswordSubtitle {
            get {
                return ResourceManager.GetString("ResetPasswordSubtitle", resourceCulture);
            }
        }
        
        public static string ResetPasswordTitle {
            get {
                return ResourceManager.GetString("ResetPasswordTitle", resourceCulture);
            }
        }
        
        public static string ResetYourPassword {
            get {
                return ResourceManager.GetString("ResetYourPassword", resourceCulture);
            }
        }
        
        public static string Retry {
            get {
                return ResourceManager.GetString("Retry", resourceCulture);
            }
        }
        
        public static string ReturnToLogin {
            get {
                return ResourceManager.GetString("ReturnToLogin", resourceCulture);
            }
        }
        
        public static string SavingProfileFailed {
            get {
                return ResourceManager.GetString("SavingProfileFailed", resourceCulture);
            }
        }
        
        public static string Select {
            get {
                return ResourceManager.GetString("Select", resourceCulture);
            }
        }
        
        public static string Selected {
            get {
                return ResourceManager.GetString("Selected", resourceCulture);
            }
        }
        
        public static string SelectRegion {
            get {
                return ResourceManager.GetString("SelectRegion", resourceCulture);
            }
        }

        public static string SelectServer {
            get {
                return ResourceManager.GetString("SelectServer", resourceCulture);
            }
        }

        
        public static string SelectServerTitle {
            get {
                return ResourceManager.GetString("SelectServerTitle", resourceCulture);
            }
        }
        
        public static string SendingFeedbackFailed {
            get {
                return ResourceManager.GetString("SendingFeedbackFailed", resourceCulture);
            }
        }
        
        public static string SendingInProgress {
            get {
                return ResourceManager.GetString("SendingInProgress", resourceCulture);
            }
        }
        
        public static string SendResetLink {
            get {
                return ResourceManager.GetString("SendResetLink", resourceCulture);
            }
        }
        
        public static string SendResetLinkButton {
            get {
                return ResourceManager.GetString("SendResetLinkButton", resourceCulture);
            }
        }
        
        public static string ServerError {
            get {
                return ResourceManager.GetString("ServerError", resourceCulture);
            }
        }
        
        public static string SuccessTitle {
            get {
                return ResourceManager.GetString("SuccessTitle", resourceCulture);
            }
        }
        
        public static string SyncError {
            get {
                return ResourceManager.GetString("SyncError", resourceCulture);
            }
        }
        
        public static string ServerLatencyDescription {
            get {
                return ResourceManager.GetString("ServerLatencyDescription", resourceCulture);
            }
        }

        public static string ServerListDescription {
            get {
                return ResourceManager.GetString("ServerListDescription", resourceCulture);
            }
        }
        
        public static string ServiceErrorDeprecatedWarningDocumentation {
            get {
                return ResourceManager.GetString("ServiceErrorDeprecatedWarningDocumentation", resourceCulture);
            }
        }
        
        public static string ServiceErrorEmptyConfiguration {
            get {
                return ResourceManager.GetString("ServiceErrorEmptyConfiguration", resourceCulture);
            }
        }
        
        public static string ServiceErrorMissingNotificationPermission {
            get {
                return ResourceManager.GetString("ServiceErrorMissingNotificationPermission", resourceCulture);
            }
        }
        
        public static string ServiceErrorMissingPermission {
            get {
                return ResourceManager.GetString("ServiceErrorMissingPermission", resourceCulture);
            }
        }
        
        public static string ServiceErrorTitleCreateService {
            get {
                return ResourceManager.GetString("ServiceErrorTitleCreateService", resourceCulture);
            }
        }
        
        public static string ServiceErrorTitleDeprecatedWarning {
            get {
                return ResourceManager.GetString("ServiceErrorTitleDeprecatedWarning", resourceCulture);
            }
        }
        
        public static string ServiceErrorTitleStartCommandServer {
            get {
                return ResourceManager.GetString("ServiceErrorTitleStartCommandServer", resourceCulture);
            }
        }
        
        public static string ServiceErrorTitleStartService {
            get {
                return ResourceManager.GetString("ServiceErrorTitleStartService", resourceCulture);
            }
        }

        public static string SessionManagement {
            get {
                return ResourceManager.GetString("SessionManagement", resourceCulture);
            }
        }
        
        public static string SetPassword {
            get {
                return ResourceManager.GetString("SetPassword", resourceCulture);
            }
        }
        
        public static string Settings {
            get {
                return ResourceManager.GetString("Settings", resourceCulture);
            }
        }
        
        public static string SettingsClearWorkingDirectory {
            get {
                return ResourceManager.GetString("SettingsClearWorkingDirectory", resourceCulture);
            }
        }
        
        public static string SettingsTitle {
            get {
                return ResourceManager.GetString("SettingsTitle", resourceCulture);
            }
        }

        public static string ShowMainWindow {
            get {
                return ResourceManager.GetString("ShowMainWindow", resourceCulture);
            }
        }
        
        public static string SignInNow {
            get {
                return ResourceManager.GetString("SignInNow", resourceCulture);
            }
        }
        
        public static string SignInWithEmail {
            get {
                return ResourceManager.GetString("SignInWithEmail", resourceCulture);
            }
        }
        
        public static string SignUp {
            get {
                return ResourceManager.GetString("SignUp", resourceCulture);
            }
        }
        
        public static string SpeedTest {
            get {
                return ResourceManager.GetString("SpeedTest", resourceCulture);
            }
        }
        
        public static string Status {
            get {
                return ResourceManager.GetString("Status", resourceCulture);
            }
        }
        
        public static string Submit {
            get {
                return ResourceManager.GetString("Submit", resourceCulture);
            }
        }
        
        public static string SubmitFeedback {
            get {
                return ResourceManager.GetString("SubmitFeedback", resourceCulture);
            }
        }
        
        public static string Subscribe {
            get {
                return ResourceManager.GetString("Subscribe", resourceCulture);
            }
        }
        
        public static string SubscribeAgreementText {
            get {
                return ResourceManager.GetString("SubscribeAgreementText", resourceCulture);
            }
        }
        
        public static string SubscribeToSelectedPlan {
            get {
                return ResourceManager.GetString("SubscribeToSelectedPlan", resourceCulture);
            }
        }
        
        public static string SubscriptionNotAvailable {
            get {
                return ResourceManager.GetString("SubscriptionNotAvailable", resourceCulture);
            }
        }
        
        public static string SubscriptionPlans {
            get {
                return ResourceManager.GetString("SubscriptionPlans", resourceCulture);
            }
        }

        public static string SubscriptionPlansTitle {
            get {
                return ResourceManager.GetString("SubscriptionPlansTitle", resourceCulture);
            }
        }
        
        public static string SubscriptionScreenTitle {
            get {
                return ResourceManager.GetString("SubscriptionScreenTitle", resourceCulture);
            }
        }
        
        public static string SubscriptionTitle {
            get {
                return ResourceManager.GetString("SubscriptionTitle", resourceCulture);
            }
        }
        
        public static string Support {
            get {
                return ResourceManager.GetString("Support", resourceCulture);
            }
        }
        
        public static string TermsAgreementHeading {
            get {
                return ResourceManager.GetString("TermsAgreementHeading", resourceCulture);
            }
        }
        
        public static string TermsAgreementMessage {
            get {
                return ResourceManager.GetString("TermsAgreementMessage", resourceCulture);
            }
        }
        
        public static string TermsAndPrivacy {
            get {
                return ResourceManager.GetString("TermsAndPrivacy", resourceCulture);
            }
        }
        
        public static string TermsOfService {
            get {
                return ResourceManager.GetString("TermsOfService", resourceCulture);
            }
        }
        
        public static string TermsOfServices {
            get {
                return ResourceManager.GetString("TermsOfServices", resourceCulture);
            }
        }
        
        public static string TermsOfUse {
            get {
                return ResourceManager.GetString("TermsOfUse", resourceCulture);
            }
        }
        
        public static string TestNodeLatency {
            get {
                return ResourceManager.GetString("TestNodeLatency", resourceCulture);
            }
        }
        
        public static string ThemeDark {
            get {
                return ResourceManager.GetString("ThemeDark", resourceCulture);
            }
        }

        public static string ThemeLight {
            get {
                return ResourceManager.GetString("ThemeLight", resourceCulture);
            }
        }
        
        public static string ThemeSystem {
            get {
                return ResourceManager.GetString("ThemeSystem", resourceCulture);
            }
        }
        
        public static string ThirdPartyLibraries {
            get {
                return ResourceManager.GetString("ThirdPartyLibraries", resourceCulture);
            }
        }
        
        public static string TitlePerAppProxy {
            get {
                return ResourceManager.GetString("TitlePerAppProxy", resourceCulture);
            }
        }
        
        public static string TitleSettings {
            get {
                return ResourceManager.GetString("TitleSettings", resourceCulture);
            }
        }
        
        public static string TogglePasswordVisibility {
            get {
                return ResourceManager.GetString("TogglePasswordVisibility", resourceCulture);
            }
        }
        
        public static string UnableToOpenLink {
            get {
                return ResourceManager.GetString("UnableToOpenLink", resourceCulture);
            }
        }
        
        public static string UnableToStartVpn {
            get {
                return ResourceManager.GetString("UnableToStartVpn", resourceCulture);
            }
        }

        public static string Unchecked {
            get {
                return ResourceManager.GetString("Unchecked", resourceCulture);
            }
        }

        public static string UnexpectedError {
            get {
                return ResourceManager.GetString("UnexpectedError", resourceCulture);
            }
        }

        public static string UnknownError {
            get {
                return ResourceManager.GetString("UnknownError", resourceCulture);
            }
        }

        public static string UnlimitedAccess {
            get {
                return ResourceManager.GetString("UnlimitedAccess", resourceCulture);
            }
        }
        
        public static string Upgrade {
            get {
                return ResourceManager.GetString("Upgrade", resourceCulture);
            }
        }
        
        public static string UpgradeToMember {
            get {
                return ResourceManager.GetString("UpgradeToMember", resourceCulture);
            }
        }
        
        public static string UpgradeToVip {
            get {
                return ResourceManager.GetString("UpgradeToVip", resourceCulture);
            }
        }
        
        public static string VerificationCode {
            get {
                return ResourceManager.GetString("VerificationCode", resourceCulture);
            }
        }

        public static string VerificationCodeSent {
            get {
                return ResourceManager.GetString("VerificationCodeSent", resourceCulture);
            }
        }
        
        public static string VerifyAccountDeletion {
            get {
                return ResourceManager.GetString("VerifyAccountDeletion", resourceCulture);
            }
        }
        
        public static string VerifyAccountDeletionMessage {
            get {
                return ResourceManager.GetString("VerifyAccountDeletionMessage", resourceCulture);
            }
        }
        
        public static string VerifyCode {
            get {
                return ResourceManager.GetString("VerifyCode", resourceCulture);
            }
        }
        
        public static string VerifyCodeSent {
            get {
                return ResourceManager.GetString("VerifyCodeSent", resourceCulture);
            }
        }
        
        public static string VersionText {
            get {
                return ResourceManager.GetString("VersionText", resourceCulture);
            }
        }
        
        public static string View {
            get {
                return ResourceManager.GetString("View", resourceCulture);
            }
        }

        public static string VpnOff {
            get {
                return ResourceManager.GetString("VpnOff", resourceCulture);
            }
        }

        public static string VpnOn {
            get {
                return ResourceManager.GetString("VpnOn", resourceCulture);
            }
        }

        public static string VpnStartFailed {
            get {
                return ResourceManager.GetString("VpnStartFailed", resourceCulture);
            }
        }
        
        public static string VpnTunKilled {
            get {
                return ResourceManager.GetString("VpnTunKilled", resourceCulture);
            }
        }
        
        public static string RuleEditGeoSiteDescription {
            get {
                return ResourceManager.GetString("RuleEditGeoSiteDescription", resourceCulture);
            }
        }
        
        public static string RuleEditGeoIPDescription {
            get {
                return ResourceManager.GetString("RuleEditGeoIPDescription", resourceCulture);
            }
        }
        
        public static string RuleEditGeoSiteFooter {
            get {
                return ResourceManager.GetString("RuleEditGeoSiteFooter", resourceCulture);
            }
        }
        
        public static string RuleEditGeoIPFooter {
            get {
                return ResourceManager.GetString("RuleEditGeoIPFooter", resourceCulture);
            }
        }
        
        public static string RuleEditSave {
            get {
                return ResourceManager.GetString("RuleEditSave", resourceCulture);
            }
        }
        
        public static string RuleEditRuleSet {
            get {
                return ResourceManager.GetString("RuleEditRuleSet", resourceCulture);
            }
        }
        
        public static string RuleEditSystemRoutes {
            get {
                return ResourceManager.GetString("RuleEditSystemRoutes", resourceCulture);
            }
        }
        
        public static string RuleEditDirect {
            get {
                return ResourceManager.GetString("RuleEditDirect", resourceCulture);
            }
        }
        
        public static string RuleEditReject {
            get {
                return ResourceManager.GetString("RuleEditReject", resourceCulture);
            }
        }
        
        public static string RuleEditProxyServers {
            get {
                return ResourceManager.GetString("RuleEditProxyServers", resourceCulture);
            }
        }
        
        public static string RuleEditPriorityHint {
            get {
                return ResourceManager.GetString("RuleEditPriorityHint", resourceCulture);
            }
        }
        
        public static string RoutingRules {
            get {
                return ResourceManager.GetString("RoutingRules", resourceCulture);
            }
        }
        
        public static string RuleSelectionGeoSite {
            get {
                return ResourceManager.GetString("RuleSelectionGeoSite", resourceCulture);
            }
        }
        
        public static string RuleSelectionGeoIP {
            get {
                return ResourceManager.GetString("RuleSelectionGeoIP", resourceCulture);
            }
        }
        
        public static string RuleSelectionGeoSiteTitle {
            get {
                return ResourceManager.GetString("RuleSelectionGeoSiteTitle", resourceCulture);
            }
        }
        
        public static string RuleSelectionGeoIPTitle {
            get {
                return ResourceManager.GetString("RuleSelectionGeoIPTitle", resourceCulture);
            }
        }
        
        public static string RuleSelectionSearch {
            get {
                return ResourceManager.GetString("RuleSelectionSearch", resourceCulture);
            }
        }
        
        public static string RuleSelectionLoading {
            get {
                return ResourceManager.GetString("RuleSelectionLoading", resourceCulture);
            }
        }
        
        public static string RuleSelectionLoadMore {
            get {
                return ResourceManager.GetString("RuleSelectionLoadMore", resourceCulture);
            }
        }
        
        public static string RuleDeleteConfirmTitle {
            get {
                return ResourceManager.GetString("RuleDeleteConfirmTitle", resourceCulture);
            }
        }
        
        public static string RuleDeleteConfirmMessage {
            get {
                return ResourceManager.GetString("RuleDeleteConfirmMessage", resourceCulture);
            }
        }
        
        public static string AppDescriptionSlogan {
            get {
                return ResourceManager.GetString("AppDescriptionSlogan", resourceCulture);
            }
        }
        
        public static string FeatureAITitle {
            get {
                return ResourceManager.GetString("FeatureAITitle", resourceCulture);
            }
        }
        
        public static string FeatureAIDescription {
            get {
                return ResourceManager.GetString("FeatureAIDescription", resourceCulture);
            }
        }
        
        public static string FeatureSecurityTitle {
            get {
                return ResourceManager.GetString("FeatureSecurityTitle", resourceCulture);
            }
        }
        
        public static string FeatureSecurityDescription {
            get {
                return ResourceManager.GetString("FeatureSecurityDescription", resourceCulture);
            }
        }
        
        public static string FeaturePrivacyTitle {
            get {
                return ResourceManager.GetString("FeaturePrivacyTitle", resourceCulture);
            }
        }
        
        public static string FeaturePrivacyDescription {
            get {
                return ResourceManager.GetString("FeaturePrivacyDescription", resourceCulture);
            }
        }
        
        public static string FeatureGlobalTitle {
            get {
                return ResourceManager.GetString("FeatureGlobalTitle", resourceCulture);
            }
        }
        
        public static string FeatureGlobalDescription {
            get {
                return ResourceManager.GetString("FeatureGlobalDescription", resourceCulture);
            }
        }
        
        public static string FeatureSpeedTitle {
            get {
                return ResourceManager.GetString("FeatureSpeedTitle", resourceCulture);
            }
        }
        
        public static string FeatureSpeedDescription {
            get {
                return ResourceManager.GetString("FeatureSpeedDescription", resourceCulture);
            }
        }
        
        public static string FeatureTunnelTitle {
            get {
                return ResourceManager.GetString("FeatureTunnelTitle", resourceCulture);
            }
        }
        
        public static string FeatureTunnelDescription {
            get {
                return ResourceManager.GetString("FeatureTunnelDescription", resourceCulture);
            }
        }
        
        public static string FeatureSimpleTitle {
            get {
                return ResourceManager.GetString("FeatureSimpleTitle", resourceCulture);
            }
        }
        
        public static string FeatureSimpleDescription {
            get {
                return ResourceManager.GetString("FeatureSimpleDescription", resourceCulture);
            }
        }
        
        public static string AboutAppDescriptionTitle {
            get {
                return ResourceManager.GetString("AboutAppDescriptionTitle", resourceCulture);
            }
        }
        
        public static string LogsTitle {
            get {
                return ResourceManager.GetString("LogsTitle", resourceCulture);
            }
        }
        
        public static string LogsKernelTab {
            get {
                return ResourceManager.GetString("LogsKernelTab", resourceCulture);
            }
        }
        
        public static string LogsAppTab {
            get {
                return ResourceManager.GetString("LogsAppTab", resourceCulture);
            }
        }
        
        public static string LogsRefresh {
            get {
                return ResourceManager.GetString("LogsRefresh", resourceCulture);
            }
        }
        
        public static string LogsClear {
            get {
                return ResourceManager.GetString("LogsClear", resourceCulture);
            }
        }
        
        public static string LogsExport {
            get {
                return ResourceManager.GetString("LogsExport", resourceCulture);
            }
        }
        
        public static string LogsConfig {
            get {
                return ResourceManager.GetString("LogsConfig", resourceCulture);
            }
        }
        
        public static string WelcomeTitle {
            get {
                return ResourceManager.GetString("WelcomeTitle", resourceCulture);
            }
        }
        
        public static string SelectPlan {
            get {
                return ResourceManager.GetString("SelectPlan", resourceCulture);
            }
        }
        
        public static string EditModeComplete {
            get {
                return ResourceManager.GetString("EditModeComplete", resourceCulture);
            }
        }
        
        public static string EditModeEdit {
            get {
                return ResourceManager.GetString("EditModeEdit", resourceCulture);
            }
        }
        
        public static string DefaultRule {
            get {
                return ResourceManager.GetString("DefaultRule", resourceCulture);
            }
        }
        
        public static string VIPMembershipDays {
            get {
                return ResourceManager.GetString("VIPMembershipDays", resourceCulture);
            }
        }
        
        public static string ServerErrorEmailAlreadyRegistered {
            get {
                return ResourceManager.GetString("ServerErrorEmailAlreadyRegistered", resourceCulture);
            }
        }
        
        public static string ServerErrorEmailAlreadyExists {
            get {
                return ResourceManager.GetString("ServerErrorEmailAlreadyExists", resourceCulture);
            }
        }
        
        public static string ServerErrorPasswordEmpty {
            get {
                return ResourceManager.GetString("ServerErrorPasswordEmpty", resourceCulture);
            }
        }
        
        public static string ServerErrorAuthCodeEmpty {
            get {
                return ResourceManager.GetString("ServerErrorAuthCodeEmpty", resourceCulture);
            }
        }
        
        public static string ServerErrorAuthCodeError {
            get {
                return ResourceManager.GetString("ServerErrorAuthCodeError", resourceCulture);
            }
        }
        
        public static string ServerErrorDeleteAccountSuccess {
            get {
                return ResourceManager.GetString("ServerErrorDeleteAccountSuccess", resourceCulture);
            }
        }
        
        public static string ServerErrorDataEmpty {
            get {
                return ResourceManager.GetString("ServerErrorDataEmpty", resourceCulture);
            }
        }
        
        public static string ServerErrorUserInvalid {
            get {
                return ResourceManager.GetString("ServerErrorUserInvalid", resourceCulture);
            }
        }
        
        public static string ServerErrorTransactionRequest {
            get {
                return ResourceManager.GetString("ServerErrorTransactionRequest", resourceCulture);
            }
        }
        
        public static string ServerErrorTransactionDataEmpty {
            get {
                return ResourceManager.GetString("ServerErrorTransactionDataEmpty", resourceCulture);
            }
        }
        
        public static string ServerErrorConfirmTransfer {
            get {
                return ResourceManager.GetString("ServerErrorConfirmTransfer", resourceCulture);
            }
        }
        
        public static string ServerErrorDataNotEmpty {
            get {
                return ResourceManager.GetString("ServerErrorDataNotEmpty", resourceCulture);
            }
        }
        
        public static string ServerErrorEmailLinkedAppleID {
            get {
                return ResourceManager.GetString("ServerErrorEmailLinkedAppleID", resourceCulture);
            }
        }
        
        public static string ServerErrorSubscribeAfterExpiry {
            get {
                return ResourceManager.GetString("ServerErrorSubscribeAfterExpiry", resourceCulture);
            }
        }
        
        public static string ServerErrorMessageEmpty {
            get {
                return ResourceManager.GetString("ServerErrorMessageEmpty", resourceCulture);
            }
        }
        
        public static string ServerErrorTransactionIdEmpty {
            get {
                return ResourceManager.GetString("ServerErrorTransactionIdEmpty", resourceCulture);
            }
        }
        
        public static string ServerErrorRuleNotFound {
            get {
                return ResourceManager.GetString("ServerErrorRuleNotFound", resourceCulture);
            }
        }
        
        public static string ServerErrorSessionInvalid {
            get {
                return ResourceManager.GetString("ServerErrorSessionInvalid", resourceCulture);
            }
        }
        
        public static string ServerErrorInvalidEmailOrPasswordFormat {
            get {
                return ResourceManager.GetString("ServerErrorInvalidEmailOrPasswordFormat", resourceCulture);
            }
        }
        
        public static string ServerErrorIncorrectEmailOrPassword {
            get {
                return ResourceManager.GetString("ServerErrorIncorrectEmailOrPassword", resourceCulture);
            }
        }
        
        public static string ServerErrorInputEmpty {
            get {
                return ResourceManager.GetString("ServerErrorInputEmpty", resourceCulture);
            }
        }
        
        public static string ServerErrorInputDataInvalid {
            get {
                return ResourceManager.GetString("ServerErrorInputDataInvalid", resourceCulture);
            }
        }
        
        public static string ServerErrorTokenExpired {
            get {
                return ResourceManager.GetString("ServerErrorTokenExpired", resourceCulture);
            }
        }
        
        public static string ServerErrorInvalidToken {
            get {
                return ResourceManager.GetString("ServerErrorInvalidToken", resourceCulture);
            }
        }
        
        public static string ServerErrorCurrentPasswordEmpty {
            get {
                return ResourceManager.GetString("ServerErrorCurrentPasswordEmpty", resourceCulture);
            }
        }
        
        public static string ServerErrorNewPasswordEmpty {
            get {
                return ResourceManager.GetString("ServerErrorNewPasswordEmpty", resourceCulture);
            }
        }
        
        public static string ServerErrorCurrentPasswordIncorrect {
            get {
                return ResourceManager.GetString("ServerErrorCurrentPasswordIncorrect", resourceCulture);
            }
        }
        
        public static string ServerErrorPasswordAlreadyCreated {
            get {
                return ResourceManager.GetString("ServerErrorPasswordAlreadyCreated", resourceCulture);
            }
        }
        
        public static string ServerErrorEmailEmpty {
            get {
                return ResourceManager.GetString("ServerErrorEmailEmpty", resourceCulture);
            }
        }
        
        public static string ServerErrorEmailNotExists {
            get {
                return ResourceManager.GetString("ServerErrorEmailNotExists", resourceCulture);
            }
        }
        
        public static string ServerErrorSendMailError {
            get {
                return ResourceManager.GetString("ServerErrorSendMailError", resourceCulture);
            }
        }
        
        public static string ServerErrorAccountAlreadyBindEmail {
            get {
                return ResourceManager.GetString("ServerErrorAccountAlreadyBindEmail", resourceCulture);
            }
        }
        
        public static string ServerErrorOk {
            get {
                return ResourceManager.GetString("ServerErrorOk", resourceCulture);
            }
        }
    }
}
