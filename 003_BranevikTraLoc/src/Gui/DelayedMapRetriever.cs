/*
 * Spaces map requests at least 3000 ms after the given last map time by sleeping first, then calls
 * the wrapped MapRetriever.
 */
using System;
using System.Threading;
using Branevik.LocationProxyClient;
using LocationService = Branevik.LocationProxyClient.LocationService;

namespace Branevik.TraLoc.Gui {
public class DelayedMapRetriever {
	private readonly MapRetriever mapper;
	private readonly DateTime lastMapTime;

	public LocationService.GetMapResultWrapper GetMap() {
		TimeSpan timeSinceLastMap = DateTime.UtcNow.Subtract( lastMapTime );
		// Example: last map 1200 ms ago gives an 1800 ms sleep; 3000 ms or more gives none.
		double delayMs = 3000 - timeSinceLastMap.TotalMilliseconds;
		if ( delayMs > 0 ) {
			Thread.Sleep( (int) delayMs );
		}

		return mapper.GetMap();
	}

	public DelayedMapRetriever( MapRetriever mapper, DateTime lastMapTime ) {
		this.mapper = mapper;
		this.lastMapTime = lastMapTime;
	}
}
}
