/*
 * Attaches templates to imported Collada nodes by name. ProcessNode tests the node's name against
 * each ColladaTemplateRule's pattern, resolves the matching rule's template file to a template ID,
 * and adds it as a behaviour on the template object. ColladaTemplateRule turns a wildcard pattern
 * into a regular expression when the pattern is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Ixtarex.Aspects;

namespace Ixtarex.Engine {
	[Component("Graphics", true)]
	public class ColladaSettingsComponent : Component, IFastAccess {
		#region Initialization and Components Life-Cycle
		public ColladaSettingsComponent() {
		}
		#endregion

		#region Attributes
		private List<ColladaTemplateRule> templateRules;
		public List<ColladaTemplateRule> TemplateRules {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				templateRules = value;
			}
		}
		#endregion

		#region Methods
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ProcessNode(Ixtarex.Templates.TObject obj, ColladaDatabaseNode node) {
			string nodeName = node.Name;
			// Rules are tried in list order and only the first match adds a behaviour;
			// TemplateRules must be set before this runs.
			foreach (var rule in templateRules) {
				if (rule.NameRegEx.IsMatch(nodeName)) {
					var templatePath = Directory.GetCurrentDirectory() + "/" + rule.TemplateFileName;
					// The ID is the full path with both kinds of separator turned into dots, e.g.
					// "/game" + "/" + "a/b.tx" gives ".game.a.b.tx".
					string tID = templatePath.Replace('/','.').Replace('\\', '.');
					string templateID = Ixtarex.Templates.TemplateManager.GetRegisteredTemplate(tID);
					// The file is included only when no template is registered under this ID.
					if (templateID == null) {
						templateID = Ixtarex.Templates.Import.TInclude.Include(templatePath, null, new Ixtarex.Templates.ObjectParams(), "ColladaInclude", tID);
					}
					obj.AddBehavior(templateID, null, new Ixtarex.Templates.ObjectParams());
					break;
				}
			}
		}
		#endregion
	}

	public class ColladaTemplateRule {
		#region Script Attributes
		private string namePattern;
		public string NamePattern {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				// Only "*" is rewritten; IsMatch is unanchored, so "Tree*" becomes "Tree.*" and
				// also matches "BigTree01".
				namePattern = value.Replace("*", ".*");
				nameRegEx = new Regex(namePattern);
			}
		}

		private string templateFileName;
		[Util.FileName("All", "*.tx")]
		public string TemplateFileName {
			get {
				return templateFileName;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set {
				templateFileName = value;
			}
		}
		#endregion

		#region Members
		Regex nameRegEx;
		internal Regex NameRegEx {
			get {
				return nameRegEx;
			}
		}
		#endregion
	}
}
