/*
 * Drives the streaming-install manager one plugin update at a time and checks its static events
 * and chunk queries. The expected sequence shows one chunk installed per UpdatePlugin call, out of
 * eight, and a call to UpdateInstallOrder moving the chunks it names ahead of the rest. Listeners
 * are attached before Create and removed in finally, because the events and the manager are static
 * and outlive each test.
 */
using System;
using System.Collections.Generic;
using StreamingInstall;
using Xunit;

public class StreamingInstallTests
{
	[Fact]
	public void ChunksInstallInOrderWithEventsAndAnswers()
	{
		var chunks = new List<uint>();
		var progress = new List<uint>();
		int completed = 0;
		InstallChangedCallback onChunk = id => chunks.Add(id);
		InstallChangedCallback onProgress = p => progress.Add(p);
		InstallCompletedCallback onCompleted = () => completed++;
		StreamingInstallManager.OnChunkInstalled += onChunk;
		StreamingInstallManager.OnProgressChanged += onProgress;
		StreamingInstallManager.OnInstallCompleted += onCompleted;
		try
		{
			StreamingInstallManager.Create();
			StreamingInstallPlugin.UpdatePlugin();
			Assert.True(StreamingInstallManager.IsChunkInstalled(0));
			Assert.False(StreamingInstallManager.IsChunkInstalled(1));

			// Chunk 0 is already in, so the two updates that follow install 5 and then 3; the rest
			// come after in ascending order: 1, 2, 4, 6, 7.
			Assert.True(StreamingInstallManager.UpdateInstallOrder(new[] { 5, 3 }, 2));
			StreamingInstallPlugin.UpdatePlugin();
			StreamingInstallPlugin.UpdatePlugin();
			Assert.True(StreamingInstallManager.AreChunksInstalled(new[] { 0, 5, 3 }, 3));
			Assert.False(StreamingInstallManager.AreChunksInstalled(new[] { 0, 1 }, 2));
			Assert.False(StreamingInstallManager.IsPackageFullyInstalled);

			for (int i = 0; i < 5; i++)
				StreamingInstallPlugin.UpdatePlugin();
			Assert.Equal(new uint[] { 0, 5, 3, 1, 2, 4, 6, 7 }, chunks);
			// Progress is the whole percent of eight chunks with the fraction dropped: 1/8 = 12.5
			// gives 12, 3/8 = 37.5 gives 37.
			Assert.Equal(new uint[] { 12, 25, 37, 50, 62, 75, 87, 100 }, progress);
			Assert.Equal(1, completed);
			Assert.True(StreamingInstallManager.IsPackageFullyInstalled);
		}
		finally
		{
			// Destroy runs even when an assert fails, so the next test can call Create again.
			StreamingInstallManager.Destroy();
			StreamingInstallManager.OnChunkInstalled -= onChunk;
			StreamingInstallManager.OnProgressChanged -= onProgress;
			StreamingInstallManager.OnInstallCompleted -= onCompleted;
		}
	}

	[Fact]
	public void DestroyStopsEventsAndOtherFlagsThrow()
	{
		var chunks = new List<uint>();
		InstallChangedCallback onChunk = id => chunks.Add(id);
		StreamingInstallManager.OnChunkInstalled += onChunk;
		try
		{
			StreamingInstallManager.Create(1);
			// A second Create with the same argument is accepted; only a different argument
			// throws.
			StreamingInstallManager.Create(1);
			Assert.Throws<InvalidOperationException>(() => StreamingInstallManager.Create(2));

			StreamingInstallManager.Destroy();
			// After Destroy an update raises no event, yet chunk 0 is still reported installed.
			StreamingInstallPlugin.UpdatePlugin();
			Assert.True(StreamingInstallManager.IsChunkInstalled(0));
			Assert.Empty(chunks);
		}
		finally
		{
			StreamingInstallManager.Destroy();
			StreamingInstallManager.OnChunkInstalled -= onChunk;
		}
	}
}
