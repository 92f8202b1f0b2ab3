/*
 * Builds the fixed control tree of one page: a head holding an empty title, then a body whose main
 * div, with class "hidden main", carries labels, two empty placeholder divs, three buttons and an
 * iframe. The first constructed instance reads a string resource and a wrapped set of file
 * dependencies into static fields, and every later instance reuses them. FrameworkInitialize then
 * passes those statics to the page, builds the tree and turns on request validation. The
 * constructor must run before FrameworkInitialize, because the statics it fills are read there.
 */
#pragma warning disable 1591

namespace ASP {
    #line 1 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
    
    #line default
    using System.Web;
    using System.Web.Caching;
    using System.Web.Profile;
    using System.Web.Security;
    using System.Web.SessionState;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;

    
    #line 2 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
    using BaseClass;
    
    #line default
    using System.Web.SessionState;
    
    
    /// <summary>
    /// Inherits the page class named in the base list and implements IHttpHandler, so requests are
    /// served through the ProcessRequest override at the end.
    /// </summary>
    [System.Runtime.CompilerServices.CompilerGlobalScopeAttribute()]
    public class modules_tools_mnt_tools_mnt_02_aspx : global::Modules_Tools_mnt_Tools_mnt_02, System.Web.IHttpHandler {

/// <summary>
/// Set to true only after both static fields below are filled, so later constructions skip the
/// resource read and the dependency lookup.
/// </summary>
static private bool @__initialized;

/// <summary>
/// Read once from the page's string resource, then handed to SetStringResourcePointer at offset 0
/// on each FrameworkInitialize.
/// </summary>
static private object @__stringResource;

/// <summary>
/// Wrapped dependency list, built once and added to every instance in FrameworkInitialize.
/// </summary>
static private object @__fileDependencies;
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public modules_tools_mnt_tools_mnt_02_aspx() {
            string[] dependencies;
            this.AppRelativeVirtualPath = "~/Modules/Tools/mnt/Tools_mnt_02.aspx";
            if ((global::ASP.modules_tools_mnt_tools_mnt_02_aspx.@__initialized == false)) {
                global::ASP.modules_tools_mnt_tools_mnt_02_aspx.@__stringResource = this.ReadStringResource();
                // Exactly two entries: the page markup and its code-behind source.
                dependencies = new string[2];
                dependencies[0] = "~/Modules/Tools/mnt/Tools_mnt_02.aspx";
                dependencies[1] = "~/Modules/Tools/mnt/Tools_mnt_02.aspx.cs";
                global::ASP.modules_tools_mnt_tools_mnt_02_aspx.@__fileDependencies = this.GetWrappedFileDependencies(dependencies);
                global::ASP.modules_tools_mnt_tools_mnt_02_aspx.@__initialized = true;
            }
            // ScriptTimeout is in seconds, so 30000000 is about 347 days. This is set on every
            // construction, not only the first.
            this.Server.ScriptTimeout = 30000000;
        }
        
        #line 1 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
        /// <summary>
        /// Returns a title control with no text or children; the head builder below is its only
        /// caller here.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlTitle @__BuildControl__control3() {

System.Web.UI.HtmlControls.HtmlTitle @__ctrl;

#line 1 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"

            @__ctrl = new System.Web.UI.HtmlControls.HtmlTitle();

#line default
#line hidden
            return @__ctrl;
        }
        
        #line 1 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlHead @__BuildControl__control2() {

System.Web.UI.HtmlControls.HtmlHead @__ctrl;

#line 1 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"

            // The string argument sets the rendered tag name to "head".
            @__ctrl = new System.Web.UI.HtmlControls.HtmlHead("head");

#line default
#line hidden

System.Web.UI.HtmlControls.HtmlTitle @__ctrl1;

#line 6 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"

                @__ctrl1 = this.@__BuildControl__control3();

#line default
#line hidden

// AddParsedSubObject attaches the title as the head's child.
System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));

#line 6 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
                   @__parser.AddParsedSubObject(@__ctrl1);

#line default
#line hidden
            return @__ctrl;
        }
        
        #line 1 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
        /// <summary>
        /// Creates the first placeholder div and adds no children to it, so its contents have to
        /// come from elsewhere.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlGenericControl @__BuildControlqryAB_CATEGORY() {

System.Web.UI.HtmlControls.HtmlGenericControl @__ctrl;

#line 1 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"

            @__ctrl = new System.Web.UI.HtmlControls.HtmlGenericControl("div");

#line default
#line hidden

#line 29 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
// Stores the div in the inherited field before returning it, so code in the base class can reach
// it by that field as well as by ID.
this.qryAB_CATEGORY = @__ctrl;

#line default
#line hidden
            @__ctrl.ID = "qryAB_CATEGORY";

#line 29 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
@__ctrl.Attributes.Add("class", "buildControl inlineblock param");

#line default
#line hidden

#line 29 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
// The custom attribute is set to "select" here, against "radio" on the second placeholder; the
// class list is the same on both.
@__ctrl.Attributes.Add("custom", "select");

#line default
#line hidden
            return @__ctrl;
        }
        
        #line 1 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
        /// <summary>
        /// Matches the builder above except for its field, its ID, custom="radio" and the extra
        /// "needed" attribute.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlGenericControl @__BuildControldivAB_CATEGORY() {

System.Web.UI.HtmlControls.HtmlGenericControl @__ctrl;

#line 1 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"

            @__ctrl = new System.Web.UI.HtmlControls.HtmlGenericControl("div");

#line default
#line hidden

#line 41 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
this.divAB_CATEGORY = @__ctrl;

#line default
#line hidden
            @__ctrl.ID = "divAB_CATEGORY";

#line 41 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
@__ctrl.Attributes.Add("class", "buildControl inlineblock param");

#line default
#line hidden

#line 41 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
@__ctrl.Attributes.Add("custom", "radio");

#line default
#line hidden

#line 41 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
@__ctrl.Attributes.Add("needed", "");

#line default
#line hidden
            return @__ctrl;
        }
        
        #line 1 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
        /// <summary>
        /// Builds the main div; both placeholder divs are created before any child is added.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private System.Web.UI.HtmlControls.HtmlGenericControl @__BuildControlTools_mnt_02() {

System.Web.UI.HtmlControls.HtmlGenericControl @__ctrl;

#line 1 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"

            @__ctrl = new System.Web.UI.HtmlControls.HtmlGenericControl("div");

#line default
#line hidden

#line 13 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
// Assigned to the inherited field named after the page, so the base class can show or hide this
// container.
this.Tools_mnt_02 = @__ctrl;

#line default
#line hidden
            @__ctrl.ID = "Tools_mnt_02";

#line 13 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
@__ctrl.Attributes.Add("class", "hidden main");

#line default
#line hidden

#line 13 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
 
#line default
#line hidden

System.Web.UI.HtmlControls.HtmlGenericControl @__ctrl1;

#line 27 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"

            @__ctrl1 = this.@__BuildControlqryAB_CATEGORY();

#line default
#line hidden

#line 27 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
 
#line default
#line hidden

System.Web.UI.HtmlControls.HtmlGenericControl @__ctrl2;

#line 39 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"

            @__ctrl2 = this.@__BuildControldivAB_CATEGORY();

#line default
#line hidden

#line 39 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
 
#line default
#line hidden

// The order of the AddParsedSubObject calls below is the render order: label markup, the select
// placeholder, more markup, the radio placeholder, then closing markup. Swapping them would move a
// placeholder out of the right-hand cell that its label row expects.
System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));

#line 13 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
                   // Opens the first row and leaves its inner inlineblock cell open; the next
                   // literal closes it after the placeholder is added.
                   @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(@"
		
		<div class='col'>
			<div class='left'>
				<div class='multi-row'><div class='row1'>Категория карт</div></div>
			</div>
			<div class='right'>
				<div class='inlineblock'>
					"));

#line 27 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
           @__parser.AddParsedSubObject(@__ctrl1);

#line default
#line hidden
                   @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(@"
				</div>
			</div>
		</div>

		<div class='col'>
			<div class='left'>
				<div class='multi-row'>
					<div class='row1'>Категория АБ</div>
					<div class='row2'>(множественный выбор)</div>
				</div>
			</div>
			<div class='right'>
				<div class='inlineblock'>
					"));

#line 39 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
           @__parser.AddParsedSubObject(@__ctrl2);

#line default
#line hidden
                   // Adds the three buttons and an iframe with an empty src. The Grant value and
                   // the class names are output as they are; no handler is attached in this
                   // method.
                   @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl(@"
				</div>
			</div>
		</div>

		<div class='col'>
			<div class='inlineblock btn blue' Grant='83'>Сформировать список</div>
			<div class='inlineblock btn a4 init'>Распечатать список</div>
			<div class='inlineblock btn xlsx init'>Выгрузить в Excel</div>
		</div>

		<div class='iframe'>
			<iframe src='' data='page' print></iframe>
		</div>

	"));

#line default
#line hidden
            return @__ctrl;
        }
        
        #line 1 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
        /// <summary>
        /// Called with the page itself as the parent, so every child added here becomes a top-level
        /// control of the page.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        private void @__BuildControlTree(global::ASP.modules_tools_mnt_tools_mnt_02_aspx @__ctrl) {

#line default
#line hidden

#line 1 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
 
        // Runs before any control is built, so culture settings are in place before the markup is
        // parsed into controls.
        this.InitializeCulture();

#line default
#line hidden

System.Web.UI.IParserAccessor @__parser = ((System.Web.UI.IParserAccessor)(@__ctrl));

#line 1 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
        // Doctype and the opening html tag as plain text; only head and the main div become server
        // controls.
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n\r\n<!DOCTYPE html>\r\n<html xmlns=\"http://www.w3.org/1999/xhtml\">\r\n"));

System.Web.UI.HtmlControls.HtmlHead @__ctrl1;

#line 5 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
        @__ctrl1 = this.@__BuildControl__control2();

#line default
#line hidden

#line 5 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
            @__parser.AddParsedSubObject(@__ctrl1);

#line default
#line hidden
        // The body tag is literal text, so the main div sits in the page's own control collection
        // between two literals.
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n<body>\r\n\t"));

System.Web.UI.HtmlControls.HtmlGenericControl @__ctrl2;

#line 55 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
                       @__ctrl2 = this.@__BuildControlTools_mnt_02();

#line default
#line hidden

#line 55 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
        @__parser.AddParsedSubObject(@__ctrl2);

#line default
#line hidden
        @__parser.AddParsedSubObject(new System.Web.UI.LiteralControl("\r\n</body>\r\n</html>\r\n"));
    }
        
        #line hidden
        /// <summary>
        /// Order matters: the base runs first, the string resource must be set before the tree is
        /// built, and dependencies and validation come last.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        protected override void FrameworkInitialize() {
            base.FrameworkInitialize();
            this.SetStringResourcePointer(global::ASP.modules_tools_mnt_tools_mnt_02_aspx.@__stringResource, 0);
            this.@__BuildControlTree(this);
            this.AddWrappedFileDependencies(global::ASP.modules_tools_mnt_tools_mnt_02_aspx.@__fileDependencies);
            // Turns on validation for form, query string and cookie values; each collection is
            // checked when it is first read, not here.
            this.Request.ValidateInput();
        }
        
        #line 1 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override int GetTypeHashCode() {
            // Returns a fixed constant, the same for every instance of this class.
            return -1067310177;
        }
        
        #line 1 "C:\CC\KN\Develop\Modules\Tools\mnt\Tools_mnt_02.aspx"
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public override void ProcessRequest(System.Web.HttpContext context) {
            base.ProcessRequest(context);
        }
        
    }
}

#pragma warning restore 1591
