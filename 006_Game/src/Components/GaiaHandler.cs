/*
 * Keeps one initialization task per asset name, so repeated or concurrent calls for the same asset
 * await the same client request and all learn whether a newer version is available.
 */
using Ixtarex.CaptainPlanet;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game.Components
{
	public static class GaiaHandler
	{
		static ConcurrentDictionary<string, Task<GaiaRequest>> IrisRequests = new ConcurrentDictionary<string, Task<GaiaRequest>>();

		public static async Task<bool> Initialize(string assetName, bool forceUpdate = false)
		{
			var invokeEvent = true;
			// The factory runs only when no task is cached, so the caller that starts a request
			// skips the resource event, while callers reusing a cached task raise it.
			var request = IrisRequests.GetOrAdd(assetName, (key) =>
			{
				invokeEvent = false;
				return GaiaClient.Instance.Init(assetName, forceUpdate);
			});

			GaiaRequest iRequest;
			try
			{
				iRequest = await request;
			}
			catch
			{
				((ICollection<KeyValuePair<string, Task<GaiaRequest>>>)IrisRequests).Remove(new KeyValuePair<string, Task<GaiaRequest>>(assetName, request));
				// The removal matches key and task together, so a later call for this asset starts
				// a new request.
				throw;
			}

			if (invokeEvent) 
				SceneManager.Instance.LoadResourceEvent(iRequest.Request.Tag, NamingUtils.GetFileNameWithoutExtension(iRequest.Request.Tag), iRequest.NewerAvailable);

			return iRequest.NewerAvailable;
		}
	}
}
