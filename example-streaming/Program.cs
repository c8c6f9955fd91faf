// The host's part for the streaming-install plug-in: on the console the game's package installs in chunks
// while the game already runs. It creates StreamingInstallManager over the native stand-in
// (libStreamingInstall.so, a package of chunks 0 to 7), asks for three chunks first in an order of its
// own, then runs frames, updating the plug-in once a frame, until the package is fully installed. It
// prints each chunk installed, the progress and the completion.
using System;
using StreamingInstall;
using UnityEngine;

static class Program
{
	static int Main()
	{
		int iFrame = 0;
		bool bCompleted = false;
		StreamingInstallManager.OnChunkInstalled += iChunk => Console.WriteLine("Frame " + iFrame + ": chunk " + iChunk + " installed");
		StreamingInstallManager.OnProgressChanged += iProgress => Console.WriteLine("Frame " + iFrame + ": progress " + iProgress + "%");
		StreamingInstallManager.OnInstallCompleted += () =>
		{
			bCompleted = true;
			Console.WriteLine("Frame " + iFrame + ": package installed");
		};
		StreamingInstallManager.Create();

		// The chunks wanted first, in this order; the others follow in the package's order
		int[] aiFirst = { 6, 2, 5 };
		if (!StreamingInstallManager.UpdateInstallOrder(aiFirst, aiFirst.Length))
		{
			Console.WriteLine("The plug-in refused the install order");
			return 1;
		}
		Console.WriteLine("Install order asked: chunks " + string.Join(", ", aiFirst) + " first");

		// The player loop updates the plug-in once a frame
		EngineHost.FrameStarted += () => StreamingInstallPlugin.UpdatePlugin();
		bool bFirstIn = false;
		while (!StreamingInstallManager.IsPackageFullyInstalled && iFrame < 600)
		{
			iFrame++;
			EngineHost.RunFrame();
			if (!bFirstIn && StreamingInstallManager.AreChunksInstalled(aiFirst, aiFirst.Length))
			{
				bFirstIn = true;
				Console.WriteLine("Frame " + iFrame + ": the chunks asked first are all in");
			}
		}
		StreamingInstallManager.Destroy();
		Console.WriteLine(bCompleted ? "Done after " + iFrame + " frames" : "The package did not complete");
		return bCompleted ? 0 : 1;
	}
}
