/*
 * Wraps an MP3Play player as an undrawn object driven by internal messages (event 8). PLAY toggles
 * playback and takes an optional LOOP parameter, and STOP halts it. SET_SILENCE stops sound and
 * blocks PLAY while keeping isPlaying, so BREAK_SILENCE can resume. When the player reports the
 * end, mp3play_MP3Event restarts it if looping, otherwise it clears isPlaying.
 */
using System;

namespace CybeNex
{
	/// <summary>
	/// Summary description for playMP3Object.
	/// </summary>
	internal class playMP3Object : screenObject
	{
		private MP3Play	mp3play;
		bool			isPlaying;
		bool			loopPlaying;
		bool			silence;
	
		public playMP3Object(string id, string gid, ref EngineCore ec, string filename) : base (id,gid,ref ec)
		{
			silence=false;
			mp3play=new MP3Play();
			mp3play.MP3Event+= new MP3Play.MP3PlayHandler(mp3play_MP3Event);
			mp3play.OpenFile(filename);
			isPlaying=false;
			loopPlaying=false;
			level=1;
		}

		/// <summary>
		/// loopPlaying is read only when the track finishes, so a LOOP option set just after Play
		/// starts still applies.
		/// </summary>
		private void mp3play_MP3Event(object sender, MP3Play.MP3playArgs e)
		{
			if (e.finished)
			{
				mp3play.Stop();
				if (loopPlaying)
				{
					mp3play.Play();
				}
				else
					isPlaying=false;
			}
		}



		public override bool Drawable
		{
			get
			{
				return false;
			}
		}

		public override bool HasEvents
		{
			get
			{
				return true;
			}
		}


		public override void handleEvent(ScreenObjArgs ev)
		{
			base.handleEvent(ev);
			messageProcessor	mm;

			switch (ev.screenEvent)
			{
				case 8: // Internal message
					mm=new messageProcessor(ev.message);
					if (mm.ok)
					{
						switch (mm.Type)
						{
							case "PLAY":
							{
								// In silence, PLAY neither starts nor stops playback.
								if (silence) break;
								if (!isPlaying)
								{
									string	options;
									isPlaying=true;
									mp3play.Play();
									
									// сразу установка на проигрывание
									if (mm.Count>0)
									{
										options=mm.getParm(0);
										switch (options)
										{
											case "LOOP":
												loopPlaying=true;
												break;
											default:
												loopPlaying=false;
												break;
										}
										
									}
									else
										loopPlaying=false;
								}
								else // проигрывается
								{
									// A second PLAY while playing stops it.
									isPlaying=false;
									mp3play.Stop();
								}
							}
							break;
							case "STOP":
							{
								mp3play.Stop();
								isPlaying=false;
							}
							break;
							case "SET_SILENCE":
							{
								silence=true;
								mp3play.Stop();
							}
							break;
							case "BREAK_SILENCE":
							{
								silence=false;
								if (isPlaying) mp3play.Play();
							}
							break;

						}
					}
					break;
			}
		}
	}
}
