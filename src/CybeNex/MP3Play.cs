/*
 * Plays an audio file through the native fmod library and reports progress through an event.
 * OpenFile copies the file name into a zero-filled native buffer and opens an fmod stream on it.
 * Play, Stop and SetPosition then drive that stream, while a 100 ms WinForms timer polls its
 * position and raises MP3Event with a percentage and a finished flag. Close frees the buffer,
 * calls the library-wide FSOUND_Close and clears the handles, so Play, Stop and SetPosition do
 * nothing until a new stream is opened. A static counter gives each new instance the next channel
 * number.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CybeNex
{
    class MP3Play
    {
        [DllImport("fmod.dll", CharSet = CharSet.Unicode, EntryPoint = "FSOUND_Init", SetLastError = true)]
        public static extern bool fmod_Init(int mixrate, int maxsoftwarechannels, int flags);
        [DllImport("fmod.dll", CharSet = CharSet.Unicode, EntryPoint = "FSOUND_Stream_GetLength", SetLastError = true)]
        public static extern int fmod_GetLength(IntPtr fstream);
        [DllImport("fmod.dll", CharSet = CharSet.Unicode, EntryPoint = "FSOUND_Stream_GetTime", SetLastError = true)]
        public static extern int fmod_GetTime(IntPtr fstream);
        [DllImport("fmod.dll", CharSet = CharSet.Unicode, EntryPoint = "FSOUND_Stream_GetPosition", SetLastError = true)]
        public static extern int fmod_GetPosition(IntPtr fstream);
        [DllImport("fmod.dll", CharSet = CharSet.Unicode, EntryPoint = "FSOUND_Stream_Open", SetLastError = true)]
        public static extern IntPtr fmod_Open(IntPtr data, int mode, int offset, int length);
        [DllImport("fmod.dll", CharSet = CharSet.Unicode, EntryPoint = "FSOUND_Stream_Play", SetLastError = true)]
        public static extern int fmod_Play(int channel, IntPtr fstream);
        [DllImport("fmod.dll", CharSet = CharSet.Unicode, EntryPoint = "FSOUND_Stream_SetPosition", SetLastError = true)]
        public static extern bool fmod_SetPosition(IntPtr fstream, int position);
        [DllImport("fmod.dll", CharSet = CharSet.Unicode, EntryPoint = "FSOUND_Stream_Stop", SetLastError = true)]
        public static extern bool fmod_Stop(IntPtr fstream);
        [DllImport("fmod.dll", CharSet = CharSet.Unicode, EntryPoint = "FSOUND_Close", SetLastError = true)]
        public static extern void fmod_Close(); 
        [DllImport("kernel32.dll", EntryPoint = "LocalAlloc", SetLastError = true)]
        public static extern IntPtr LocalAlloc(uint uFlags, uint uBytes);
        [DllImport("kernel32.dll", EntryPoint = "LocalFree", SetLastError = true)]
        public static extern IntPtr LocalFree(IntPtr hMem);
        [DllImport("kernel32.dll", EntryPoint = "LocalReAlloc", SetLastError = true)]
        public static extern IntPtr LocalReAlloc(IntPtr hMem, uint uBytes, uint fuFlags);

        private const int LMEM_FIXED = 0x0000;
        private const int LMEM_MOVEABLE = 0x0002;
        private const int LMEM_ZEROINIT = 0x0040;
        /// <summary>
        /// Once this passes 9, which is about one second at the 100 ms interval, the tick raises an
        /// event even if the percentage has not risen.
        /// </summary>
        private int ticksCount; // определяет, сколько тиков прошло до текущего
        private IntPtr playStream; // указывает на файл
        private IntPtr soundHandle; // указывает на проигрываемый звук
        private bool isPlaying;
        private int curPosition; // текущая позиция секунд
        /// <summary>
        /// Set by OpenFile from fmod_GetLength. It is the denominator of every percentage and the
        /// scale used by SetPosition.
        /// </summary>
        private int length; // длина дорожки в секундах
        private int procentPosition; // текущая позиция в процентах
        private System.Windows.Forms.Timer playTimer;
        /// <summary>
        /// Shared by all instances. Each constructor takes the current value as its channel and
        /// increments it, and Close decrements it while it is above zero, so the first instance
        /// plays on 0 and the second on 1.
        /// </summary>
        private static int channel = 0;     // 0-MP3
        private int playing_channel;        // в какой канал играем


        /// <summary>
        /// Changes only when an event is raised, so after a backward seek it keeps the older,
        /// higher value until the next periodic update.
        /// </summary>
        public int ProcentPosition { get { return procentPosition; } }
        public bool IsPlaying { get { return isPlaying; } }

        public MP3Play()
        {
            ticksCount = 0;
            playTimer = new System.Windows.Forms.Timer();
            playTimer.Interval = 100;
            playTimer.Enabled = false;
            playTimer.Tick += new EventHandler(playTimer_Tick);
            isPlaying = false;
            curPosition = 0;
            procentPosition = 0;
            playStream = IntPtr.Zero;
            soundHandle = IntPtr.Zero;
            fmod_Init(44100, 16, 0);
            playing_channel = channel;
            channel++;
        }
        /// <summary>
        /// Converts the stream position to a whole percentage and raises MP3Event only when that
        /// percentage has grown or ten ticks have passed since the last event.
        /// </summary>
        private void playTimer_Tick(Object sender, System.EventArgs e)
        {
            curPosition = fmod_GetPosition(soundHandle);
            // The cast truncates: position 2499 of length 10000 gives 24.99, which is reported as
            // 24.
            int proc = (int)((double)curPosition / (double)length * 100);
            if (proc > procentPosition || ticksCount > 9)
            {
                ticksCount = 0;
                procentPosition = proc;
                MP3playArgs args = new MP3playArgs();
                // Reaching 100 ends the track. The event carries finished = true, the percentage
                // is reset so this final event reports 0, and Stop disables the timer.
                if (procentPosition == 100)
                {
                    args.finished = true;
                    curPosition = 0;
                    procentPosition = 0;
                    Stop();
                }
                else
                    args.finished = false;
                args.procent = procentPosition;
                this.OnMP3Event(args);
            }
            // This runs after the reset above, so the counter restarts at 1 and the periodic check
            // fires again on the tenth following tick.
            ticksCount++;
        }
        // перемотка на выбранную позицию в процентах
        public void SetPosition(int procent)
        {
            if (soundHandle != IntPtr.Zero)
            {
                // Only 0 to 99 is accepted; other values are ignored, as is any call made before a
                // stream is open.
                if (procent >= 0 && procent < 100)
                {
                    // Captured before Stop clears isPlaying, so a seek during playback resumes and
                    // a seek while stopped stays stopped.
                    bool wasPlaying = isPlaying;
                    Stop();

                    // Computed after Stop because Stop overwrites curPosition with the stream
                    // position. For example, 40 percent of length 5000 gives 2000, which Play
                    // applies again before playing.
                    curPosition = (int)(procent / 100f * length);
                    fmod_SetPosition(soundHandle, curPosition);
                    if (wasPlaying)
                        Play();
                }
            }
        }
        /// <summary>
        /// Установка "потока" для проигрывания mp3
        /// </summary>
        /// <param name="fn"></param>
        /// <returns></returns>
        public bool OpenFile(string fn)
        {
            // The native name buffer is kept in playStream and passed to fmod_Open as the data
            // pointer, with offset and length 0; Close frees it.
            playStream = fmod_getStream_New(fn);
            if (playStream != IntPtr.Zero)
            {
                soundHandle = fmod_Open(playStream, 336, 0, 0);
                length = fmod_GetLength(soundHandle);
                curPosition = fmod_GetPosition(soundHandle);
                curPosition = 0;
                procentPosition = 0;
            }

            if (soundHandle != IntPtr.Zero) return true;
            return false;
        }
        public void Play()
        {
            if (soundHandle != IntPtr.Zero)
            {
                // Seeking first makes Play resume from where Stop left off or from the SetPosition
                // target.
                fmod_SetPosition(soundHandle, curPosition);
                fmod_Play(playing_channel, soundHandle);
                isPlaying = true;
                playTimer.Enabled = true;
            }
        }
        public void Stop()
        {
            if (soundHandle != IntPtr.Zero)
            {
                // The timer is disabled before the stream stops, and the position read afterwards
                // is kept for the next Play.
                playTimer.Enabled = false;
                fmod_Stop(soundHandle);
                curPosition = fmod_GetPosition(soundHandle);
                isPlaying = false;
            }
        }
        /// <summary>
        /// Закрывает "поток" и освобождает доступ для следующего воспроизведения
        /// </summary>
        public void Close()
        {
            // FSOUND_Close takes no stream argument, so it acts on the whole library rather than
            // on this instance's stream.
            fmod_Close();
            isPlaying = false;
            if (playStream != IntPtr.Zero) LocalFree(playStream);
            playStream = IntPtr.Zero;
            soundHandle = IntPtr.Zero;
            if (channel > 0) channel--;
        }
        /// <summary>
        /// Аллоцирует память для заголовка, определяющего "поток" для проигрывания файла
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        public IntPtr fmod_getStream_New(string filename)
        {
            // Encoded with Encoding.Default plus a trailing NUL so native code can read it as a C
            // string; "a.mp3" becomes 6 bytes.
            byte[] data = System.Text.Encoding.Default.GetBytes(filename + '\0');

            // The allocation is zero-filled and exactly the encoded length. The caller must
            // release it with LocalFree, which Close does. On failure IntPtr.Zero is returned and
            // nothing is copied.
            IntPtr mem = LocalAlloc(System.Convert.ToUInt32(LMEM_ZEROINIT),
                                    System.Convert.ToUInt32(data.Length));

            if (mem != IntPtr.Zero)
            {
                Marshal.Copy(data, 0, mem, data.Length);
            }

            return mem;
        }
        /// <summary>
        /// Возвращает текущее время проигрывания в формате mm:ss
        /// </summary>
        /// <returns></returns>
        public string GetPlayingTime()
        {
            string time = "";
            
            if (isPlaying)
            { 
            int pTime = fmod_GetTime(soundHandle);
                // fmod_GetTime is treated as milliseconds and truncated to whole seconds. For
                // example, 125400 becomes 125, which splits into 2 minutes and 5 seconds and is
                // formatted as "2:05"; minutes are not padded. When nothing is playing the result
                // is empty.
                pTime = (int)((float)pTime / 1000);
                int minutes = (int)((float)pTime / 60);
                pTime = pTime - (minutes * 60);
                string seconds = pTime.ToString();
                if (seconds.Length <2)
                    seconds = "0" + seconds;
                time = minutes.ToString() + ":" + seconds;
            }
            return time;
        }
        public delegate void MP3PlayHandler(object sender, MP3playArgs e);
        public event MP3PlayHandler MP3Event;    // объект делегата
        protected virtual void OnMP3Event(MP3playArgs e)
        {
            MP3Event(this, e);
        }

        /// <summary>
        /// finished is true only on the final event at 100 percent, and procent is 0 on that event.
        /// </summary>
        public class MP3playArgs : System.EventArgs
        {
            public bool finished;
            public int procent;
        }
    }
}
