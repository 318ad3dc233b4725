/*
 * Exposes the strings of the embedded resource set named Coding4Fun.Web.Properties.Resources as
 * static properties. A single ResourceManager is created on first use and then cached. Every
 * property calls GetString with its own name as the key and with the shared Culture value. When
 * that value is null, the lookup uses the calling thread's CurrentUICulture. Resource fallback
 * decides which language comes back: a satellite assembly for that culture if one is present,
 * otherwise the neutral strings built into this assembly.
 */
namespace Coding4Fun.Web.Properties {
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        /// <summary>
        /// Null until the ResourceManager getter first runs. After that, the same manager serves
        /// every lookup of the class, and it caches loaded resource sets per culture, so repeated
        /// reads do not reload the resources.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Static, so one value applies to every thread and every web request in the process; null
        /// leaves the choice to each thread's CurrentUICulture at lookup time.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// Holds no state of its own; everything is static and reached through the type.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // No lock guards this check, so two threads arriving at once may each build a
                // manager, with the later assignment replacing the earlier one. Both managers read
                // the same resources.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the embedded .resources name in this assembly. If
                    // no resources by that name can be found, the first GetString throws
                    // MissingManifestResourceException rather than returning null.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Coding4Fun.Web.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースの現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            // Returns null until something sets it.
            get {
                return resourceCulture;
            }
            set {
                // Setting a culture forces that language for all later lookups in the process;
                // setting null goes back to the per-thread UI culture.
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Access Roles に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string AccessRoles {
            get {
                // Each property passes its own name as the key. ResourceManager compares keys
                // case-sensitively by default, so a .resx entry must use exactly this spelling. A
                // key absent from the resources yields null, not an exception.
                return ResourceManager.GetString("AccessRoles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Add Category に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string AddCategory {
            get {
                // Reads its own AddCategory entry; NewCategory has a separate key, so changing one
                // entry leaves the other as it was.
                return ResourceManager.GetString("AddCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Add Forum に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string AddForum {
            get {
                // AddForum and AddFroum read two distinct keys; each needs its own entry in every
                // language, or that property returns null.
                return ResourceManager.GetString("AddForum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Add Forum に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string AddFroum {
            get {
                // The key string AddFroum is written literally here. Renaming the property without
                // renaming the resource entry, or the reverse, breaks the match.
                return ResourceManager.GetString("AddFroum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Add New Thread に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string AddNewThread {
            get {
                return ResourceManager.GetString("AddNewThread", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Administrators に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Administrators {
            get {
                // Display text only: ForumCollection checks the administrator role against its own
                // constant, so translating this entry changes no access decision.
                return ResourceManager.GetString("Administrators", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Advertisers に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Advertisers {
            get {
                // Each lookup goes through the ResourceManager getter, so the first property read,
                // whichever it is, creates the shared manager.
                return ResourceManager.GetString("Advertisers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Allow Emoticions に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string AllowEmoticons {
            get {
                // Satellite resource files for other languages must use the same key,
                // AllowEmoticons; an entry under another name is never found by this property.
                return ResourceManager.GetString("AllowEmoticons", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Allow Formating に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string AllowFormating {
            get {
                return ResourceManager.GetString("AllowFormating", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Allow Images に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string AllowImages {
            get {
                return ResourceManager.GetString("AllowImages", resourceCulture);
            }
        }
        
        /// <summary>
        ///    AngrySmiley に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string AngrySmiley {
            get {
                // Each smiley name is its own key. This class exposes only the keys it lists, so a
                // resource entry added without a matching property can be reached only by calling
                // ResourceManager.GetString directly.
                return ResourceManager.GetString("AngrySmiley", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Beitrag von に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Author {
            get {
                // Author and Authors are separate entries, so a translation edited under one key
                // does not carry over to the other.
                return ResourceManager.GetString("Author", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Autor に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Authors {
            get {
                return ResourceManager.GetString("Authors", resourceCulture);
            }
        }
        
        /// <summary>
        ///   bold に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Bold {
            get {
                // Values are returned as stored; this class applies no formatting, encoding or
                // trimming.
                return ResourceManager.GetString("Bold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   by に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string By {
            get {
                return ResourceManager.GetString("By", resourceCulture);
            }
        }
        
        /// <summary>
        ///   code に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Code {
            get {
                return ResourceManager.GetString("Code", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ConfusedSmiley に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ConfusedSmiley {
            get {
                return ResourceManager.GetString("ConfusedSmiley", resourceCulture);
            }
        }
        
        /// <summary>
        ///   CryingSmiley に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string CryingSmiley {
            get {
                return ResourceManager.GetString("CryingSmiley", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Delete に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Delete {
            get {
                // When Culture is set, this returns the entry for that culture on every thread.
                // When it is null, two requests with different UI cultures may get different text
                // from the same property.
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Delete Category に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string DeleteCategory {
            get {
                return ResourceManager.GetString("DeleteCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Delete Forum に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string DeleteForum {
            get {
                return ResourceManager.GetString("DeleteForum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Edit に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Edit {
            get {
                return ResourceManager.GetString("Edit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Edit Category に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string EditCategory {
            get {
                return ResourceManager.GetString("EditCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Edit Forum に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string EditForum {
            get {
                return ResourceManager.GetString("EditForum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   connectTextArea() に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string EditorScript {
            get {
                // The stored text is returned verbatim; nothing in this class checks or escapes
                // it, so whatever writes it out decides how it is interpreted.
                return ResourceManager.GetString("EditorScript", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Beitrag editieren に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string EditPost {
            get {
                return ResourceManager.GetString("EditPost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   EmbaressedSmiley に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string EmbaressedSmiley {
            get {
                // The key is spelled EmbaressedSmiley, the same as the property; a resource entry
                // must use that spelling to be found.
                return ResourceManager.GetString("EmbaressedSmiley", resourceCulture);
            }
        }
        
        internal static string EmoticonLink {
            // No preview text is given for this entry; its value comes only from the resource
            // file.
            get {
                return ResourceManager.GetString("EmoticonLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Everyone に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Everyone {
            get {
                return ResourceManager.GetString("Everyone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Folgende Fehler sind aufgetreten: に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string FollowingErrorsOccurred {
            get {
                // Any format placeholders in the stored text stay literal here; a string.Format
                // must be done by the caller.
                return ResourceManager.GetString("FollowingErrorsOccurred", resourceCulture);
            }
        }
        
        internal static string FormattingLink {
            // As with EmoticonLink, the value is defined only in the resource file.
            get {
                return ResourceManager.GetString("FormattingLink", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Forum に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Forum {
            get {
                return ResourceManager.GetString("Forum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Forum に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Forums {
            get {
                // Reads the Forums key, which is separate from Forum; the two can hold the same
                // text in one language and different text in another.
                return ResourceManager.GetString("Forums", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Guest に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Guest {
            get {
                // A fresh GetString call runs on each read, so reading the same property in a loop
                // repeats the lookup, though the manager's cached resource set avoids reloading.
                return ResourceManager.GetString("Guest", resourceCulture);
            }
        }
        
        /// <summary>
        ///   picture に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Image {
            get {
                return ResourceManager.GetString("Image", resourceCulture);
            }
        }
        
        /// <summary>
        ///   italic に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Italic {
            get {
                return ResourceManager.GetString("Italic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Letzer Beitrag に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LastPost {
            get {
                return ResourceManager.GetString("LastPost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   link に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Link {
            get {
                return ResourceManager.GetString("Link", resourceCulture);
            }
        }
        
        /// <summary>
        ///   &lt;a href=&quot;Login.aspx&quot;&gt;Jetzt&lt;/a&gt; anmelden oder &lt;a href=&quot;SignUp.aspx&quot;&gt;registrieren&lt;/a&gt; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string LoginOrSignUpNow {
            get {
                // The value carries HTML anchor markup, so writing it out with HTML encoding would
                // show the tags as text. The link targets belong to the resource, not to this
                // code.
                return ResourceManager.GetString("LoginOrSignUpNow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Die maximal zugelässige Zeichenanzahl in einem Beitrag wurde überschritten に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string MaxCharsPerPostReached {
            get {
                // Only the message text lives here; the character limit it refers to is not part
                // of this class.
                return ResourceManager.GetString("MaxCharsPerPostReached", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Mitglieder に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Members {
            get {
                return ResourceManager.GetString("Members", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Nachricht に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Message {
            get {
                return ResourceManager.GetString("Message", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Der Inhalt der Beiträge spiegelt die Meinung der jeweiligen Autoren wieder, nicht die Meinung des Webmasters. に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string MessageBoardPostingsAreProvidedAsIs {
            get {
                // The property name and the stored text need not agree in meaning or language;
                // only the key string ties them together.
                return ResourceManager.GetString("MessageBoardPostingsAreProvidedAsIs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Moderator に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Moderator {
            get {
                return ResourceManager.GetString("Moderator", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Moderatoren に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Moderators {
            get {
                // Display text, separate from the Moderators role-name constant in
                // ForumCollection; translating it does not rename any role.
                return ResourceManager.GetString("Moderators", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Add Category に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string NewCategory {
            get {
                // A separate key from AddCategory, even where the two texts agree.
                return ResourceManager.GetString("NewCategory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   New Posts に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string NewPosts {
            get {
                return ResourceManager.GetString("NewPosts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   No title entered に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string NoTitleEntered {
            get {
                // NoTitleEntered and PleaseEnterATitle are two keys; callers pick one by property,
                // and each must exist in the resources to return text.
                return ResourceManager.GetString("NoTitleEntered", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Old Posts に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string OldPosts {
            get {
                return ResourceManager.GetString("OldPosts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   OpenMouthSmiley に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string OpenMouthSmiley {
            get {
                return ResourceManager.GetString("OpenMouthSmiley", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Please enter a Title に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PleaseEnterATitle {
            get {
                return ResourceManager.GetString("PleaseEnterATitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Beiträge に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Posts {
            get {
                // Plural and singular forms are separate entries; nothing in this class derives
                // one from the other.
                return ResourceManager.GetString("Posts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Publish Roles に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string PublishRoles {
            get {
                return ResourceManager.GetString("PublishRoles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   quote に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Quote {
            get {
                return ResourceManager.GetString("Quote", resourceCulture);
            }
        }
        
        /// <summary>
        ///   RegularSmiley に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string RegularSmiley {
            get {
                // Every smiley property reads a single fixed key, and the class builds no key from
                // a pattern, so each new smiley needs its own property.
                return ResourceManager.GetString("RegularSmiley", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Replies に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Replies {
            get {
                return ResourceManager.GetString("Replies", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Antworten に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Reply {
            get {
                // Reply and ReplyPost read different keys; an edit to one entry does not change
                // the other.
                return ResourceManager.GetString("Reply", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Antworten に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ReplyPost {
            get {
                return ResourceManager.GetString("ReplyPost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   SadSmiley に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string SadSmiley {
            get {
                return ResourceManager.GetString("SadSmiley", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Speichern に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Save {
            get {
                // Property names stay the keys whatever language the neutral value is in, so
                // renaming a .resx entry means regenerating the property to match.
                return ResourceManager.GetString("Save", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ShadesSmiley に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ShadesSmiley {
            get {
                return ResourceManager.GetString("ShadesSmiley", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Betreff に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Subject {
            get {
                return ResourceManager.GetString("Subject", resourceCulture);
            }
        }
        
        /// <summary>
        ///   TeethSmiley に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string TeethSmiley {
            get {
                return ResourceManager.GetString("TeethSmiley", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Thread に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Thread {
            get {
                return ResourceManager.GetString("Thread", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Themen に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Threads {
            get {
                return ResourceManager.GetString("Threads", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Title に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///    &lt;small&gt;&lt;a href=&quot;Login.aspx&quot;&gt;Login athority required&lt;/a&gt;, &lt;a href=&quot;SignUp.aspx&quot;&gt;no account yet&lt;/a&gt;? &lt;/small&gt; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ToPostMessagesLogin {
            get {
                // As with LoginOrSignUpNow, this value holds HTML markup and has to reach the page
                // unencoded for its links to render.
                return ResourceManager.GetString("ToPostMessagesLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   TongueSmiley に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string ToungeSmiley {
            get {
                // The key is spelled ToungeSmiley, matching the property; an entry spelled any
                // other way is not found.
                return ResourceManager.GetString("ToungeSmiley", resourceCulture);
            }
        }
        
        /// <summary>
        ///   underline に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Underline {
            get {
                return ResourceManager.GetString("Underline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ungelesen に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string UnreadThread {
            get {
                // Returns null, not an empty string, when the key is missing; concatenating that
                // null into text adds nothing and raises no error.
                return ResourceManager.GetString("UnreadThread", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Welcome に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string Welcome {
            get {
                // Fallback runs per key: a satellite that lacks Welcome but has other keys still
                // yields the neutral Welcome text.
                return ResourceManager.GetString("Welcome", resourceCulture);
            }
        }
        
        internal static string WeReserveTheRight {
            // No preview text is given; the value is defined only in the resource file.
            get {
                return ResourceManager.GetString("WeReserveTheRight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   WhatChuTalkingAboutSmiley に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string WhatChuTalkingAboutSmiley {
            get {
                return ResourceManager.GetString("WhatChuTalkingAboutSmiley", resourceCulture);
            }
        }
        
        /// <summary>
        ///   WinkSmiley に類似しているローカライズされた文字列を検索します。
        /// </summary>
        internal static string WinkSmiley {
            get {
                // Same lookup as every property above: its own name as the key, with the shared
                // Culture.
                return ResourceManager.GetString("WinkSmiley", resourceCulture);
            }
        }
    }
}
