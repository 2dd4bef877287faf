using System;
using System.IO;
using GTA.Native;
using NAudio.Wave;
using Xunit;

public class SoundTests : GameTest
{
	// One second of silence, 8 kHz mono.
	private static string makeWav()
	{
		string file = Path.GetFullPath("second.wav");
		using (var writer = new WaveFileWriter(file, new WaveFormat(8000, 16, 1)))
			writer.Write(new byte[16000], 0, 16000);
		return file;
	}

	// Throws while anything still holds the file open.
	private static void openAlone(string file)
	{
		File.Open(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
	}

	[Fact]
	public void PlayerWritesItsFirstRunSettingsThenReadsTheTrueLengthThroughNAudio()
	{
		string file = makeWav();
		// The first run writes defaults: NAudio off and volume 1.5.
		new THelper.NIBSoundPlayer(file, "first");
		var ini = new CustomIniFile("");
		Assert.Equal("0", ini.ReadINI("bUseNaudio2", "general", ""));
		Assert.Equal("1.5", ini.ReadINI("NAudioVolume", "general", ""));

		// With NAudio on, the length is read from the file: 1000 ms for one second.
		ini.WriteINI("bUseNaudio2", "general", "1");
		// An unreadable volume falls back to 1.5.
		ini.WriteINI("NAudioVolume", "general", "loud");
		var player = new THelper.NIBSoundPlayer(file, "second");
		Assert.Equal(1000, player.lenght);
		Assert.Equal("1.5", ini.ReadINI("NAudioVolume", "general", ""));
		player.seek(400);
		Assert.Equal(400, player.getPosition());
		// Deleting the player has to release the file, or openAlone throws.
		player.delete();
		openAlone(file);

		// A missing file raises a plain Exception with its name in the message.
		var missing = Assert.Throws<Exception>(() => new THelper.NIBSoundPlayer("none.wav", "third"));
		Assert.Equal("File not found: none.wav", missing.Message);
	}

	[Fact]
	public void NAudioPlayerReportsStoppedAfterTenPollsWithoutMoving()
	{
		var player = new NAudioPlayer(makeWav());
		Assert.Equal(1000, player.length);
		player.setVolume(0.5);
		Assert.Equal(0.5, player.getVolume());
		// Nothing moves the position here, so the tenth poll without progress reports stopped.
		for (int poll = 1; poll < 10; poll++)
			Assert.True(player.isPlaying());
		Assert.False(player.isPlaying());

		// A-law opens as a file yet is refused by the mixer.
		string alaw = Path.GetFullPath("alaw.wav");
		using (var writer = new WaveFileWriter(alaw, WaveFormat.CreateALawFormat(8000, 1)))
			writer.Write(new byte[8000], 0, 8000);
		// A refused format gives length 0 and still releases the file.
		Assert.Equal(0, new NAudioPlayer(alaw).length);
		openAlone(alaw);
	}

	[Fact]
	public void SmoothChangeSwapsPlayersNearTheEnd()
	{
		File.WriteAllText("Scripts/SpeedUnleash.ini", "[general]\nbUseNaudio2=1\n");
		var change = new THelper.TSmoothSoundChange(makeWav(), "", "one", "two");
		THelper.NIBSoundPlayer first = change.actualPlayer;
		change.playLooping(900);
		change.loopTick();
		Assert.Same(first, change.actualPlayer);
		// Seeking to 990 of 1000 ms puts the player near its end. The next loop tick swaps in a
		// new player and keeps the first one as oldPlayer.
		change.actualPlayer.seek(990);
		change.loopTick();
		Assert.NotSame(first, change.actualPlayer);
		Assert.Same(first, change.oldPlayer);
	}

	[Fact]
	public void SoundIdPoolReusesReleasedIdsOnce()
	{
		int next = 7;
		Function.Answers[Hash.GET_SOUND_ID] = a => next++;
		int id = 0;
		Assert.Equal(7, THelper.getSoundID(ref id));
		// Releasing the same id twice and releasing -1 must not add extra entries. So 7 comes back
		// once, then a fresh 8.
		THelper.releaseSoundID(id);
		THelper.releaseSoundID(id);
		THelper.releaseSoundID(-1);
		Assert.Equal(new[] { 7, 8 }, new[] { THelper.getSoundID(ref id), THelper.getSoundID(ref id) });
	}
}
