using Ixtarex.CaptainPlanet;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Billing
{
}
