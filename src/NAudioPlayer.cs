using System;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
public class NAudioPlayer
{
	private NAudio.Wave.WaveFileReader wfr;

	private NAudio.Wave.WaveChannel32 wc;

	private NAudio.Wave.DirectSoundOut dso;

	private long oldPos = 0L;

	public double stoppedTime = 0;

	public bool bWorking = false;

	public int length = 0;

	/// <summary>
	/// On any failure, such as a missing file or no sound device, bWorking stays false, what was
	/// opened is closed, and every method quietly does nothing or returns 0/false.
	/// </summary>
	public NAudioPlayer(string s)
	{
		try {
			wfr = new NAudio.Wave.WaveFileReader(s);
			wc = new NAudio.Wave.WaveChannel32(wfr);
			dso = new NAudio.Wave.DirectSoundOut();
			dso.Init(wc);
			// Length in whole milliseconds; the checked cast throws for very long files, which the
			// catch turns into a non-working player.
			length = checked((int)Math.Round(wc.TotalTime.TotalMilliseconds));
			bWorking = true;
		}
		catch (Exception ex) {
			ProjectData.SetProjectError(ex);
			dispose();
			ProjectData.ClearProjectError();
		}
	}

	/// <summary>
	/// Stops the output and closes the file; the player then works no more.
	/// </summary>
	public void dispose()
	{
		bWorking = false;
		if (dso != null)
			dso.Dispose();
		if (wc != null)
			wc.Dispose();
		if (wfr != null)
			wfr.Dispose();
	}

	public void setVolume(double dVolumeMulti)
	{
		if (!bWorking)
			return;
		wc.Volume = (float)dVolumeMulti;
	}

	public double getVolume()
	{
		if (!bWorking)
			return 0;
		return wc.Volume;
	}

	public void play(bool bFromBeginning = true)
	{
		if (!bWorking)
			return;
		// At zero volume nothing plays, yet stoppedTime is still reset.
		if (wc.Volume > 0) {
			if (bFromBeginning)
				wc.Seek(0L, System.IO.SeekOrigin.Begin);
			dso.Play();
		}
		stoppedTime = 0;
	}

	public int getPosition()
	{
		if (!bWorking)
			return 0;
		return checked((int)Math.Round(wfr.CurrentTime.TotalMilliseconds));

	}

	public void seek(int pos)
	{
		if (!bWorking)
			return;
		wc.CurrentTime = new TimeSpan(0, 0, 0, 0, pos);
	}

	public void pausePlay()
	{
		if (!bWorking)
			return;
		dso.Pause();
	}

	public void stopPlay()
	{
		if (!bWorking)
			return;
		dso.Stop();
	}

	/// <summary>
	/// Meant to be polled about every 10 ms: ten polls in a row without position movement (100)
	/// report stopped, and position 0 never counts as moving.
	/// </summary>
	public bool isPlaying()
	{
		if (!bWorking)
			return false;
		bool tempIsplaying;
		if (wfr.Position != 0 & wfr.Position != oldPos) {
			tempIsplaying = true;
		} else {
			tempIsplaying = false;
		}
		oldPos = wfr.Position;
		if (!tempIsplaying) {
			if (stoppedTime < 100)
				stoppedTime += 10;
		} else {
			stoppedTime = 0;
		}
		return stoppedTime < 100;

	}
}
