/*
 * Declares QAAutomationFrameworkComponent, an engine component tagged with the Component attribute
 * under the name QAAutomationFramework.
 */
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Ixtarex.CaptainPlanet
{
[Component("QAAutomationFramework", false)]
public class QAAutomationFrameworkComponent: Component
{
}
}
