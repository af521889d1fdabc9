/*
 * Declares GameDll as a public class in the Game namespace with no members or behaviour.
 */
using Ixtarex.Aspects;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Manhattan;
using System.Net.Http;
using System.Security.Cryptography;
using Game;
using Ixtarex.CaptainPlanet;
using Ixtarex.Engine;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace Game
{
    public class GameDll
    {
    }
}
