/*
 * Declares an empty static class in the social events namespace, with no members.
 */
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace Game.SocialEvents
{
    public static class HasIrisAsset
    {
    }
}
