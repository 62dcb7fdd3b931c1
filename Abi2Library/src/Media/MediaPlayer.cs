/*
 * Plays a song through XNA's static media player and, for songs loaded from local content, keeps a
 * companion sound from an audio bank in step with it. Load registers the song and its bank. Play,
 * Pause, Resume and Stop only drive XNA, and the MediaStateChanged handler mirrors each XNA state
 * change into State and starts, pauses, resumes or stops the companion sound. Update watches
 * whether the game still controls media playback: losing control sets IsError and stops the sound,
 * and regaining it calls Reset, which unloads the song. FindSongs gathers playable songs from the
 * content folder and the system media library.
 */
using Hound;
using Hound.Audio;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;
using XNAMediaState = Microsoft.Xna.Framework.Media.MediaState;
using XNAMediaPlayer = Microsoft.Xna.Framework.Media.MediaPlayer;
using XNAVisData = Microsoft.Xna.Framework.Media.VisualizationData;
using System.IO;

namespace Abi_2_Library.Media
{
    /// <summary>
    /// ミュージックを再生するプレイヤー
    /// </summary>
    public sealed class MediaPlayer : GameComponent
    {
        /// <summary>
        /// The song last passed to Load. It is null until then and after every Reset, and the
        /// public playback methods check it before acting.
        /// </summary>
        private ISong activesong;
        private AudioManager audiomanager;
        private ContentManager content;

        private Microsoft.Xna.Framework.Media.Song basesong;
        /// <summary>
        /// Bank and sound name of a local song's companion sound. Both stay null for library songs,
        /// so the state handler leaves the audio manager alone for them.
        /// </summary>
        private string activebank;
        private string activesound;

        /// <summary>
        /// XNA state seen at the previous state-change event, since the event carries no prior
        /// state. Load resets it to Stopped so the first Playing event starts the companion sound.
        /// </summary>
        private XNAMediaState oldstate;

        /// <summary>
        /// The value is stored as well as forwarded so that Reset can reapply the chosen setting to
        /// XNA's player.
        /// </summary>
        public bool IsVisualizationEnabled
        {
            get { return isvisualizationenable; }
            set 
            {
                this.isvisualizationenable = value;
                XNAMediaPlayer.IsVisualizationEnabled = value; 
            }
        }
        private bool isvisualizationenable = true;
        /// <summary>
        /// Buffer that XNA refills on every GetVisualizationData call, instead of allocating one
        /// per call.
        /// </summary>
        private Microsoft.Xna.Framework.Media.VisualizationData visualizationdata = new Microsoft.Xna.Framework.Media.VisualizationData();

        /// <summary>
        /// 再生位置
        /// </summary>
        public TimeSpan PlayPosition { get { return XNAMediaPlayer.PlayPosition; } }
        /// <summary>
        /// メディア状態
        /// </summary>
        public MediaState State { get; private set; }
        /// <summary>
        /// エラーが発生し回復不可能かどうか
        /// </summary>
        public bool IsError { get; private set; }
        /// <summary>
        /// 現在読み込んでいられる曲
        /// </summary>
        public ISong ActiveSong { get { return this.activesong; } }

        public MediaPlayer(Microsoft.Xna.Framework.Game game, AudioManager audio) : base(game)
        {
            if (game == null) { throw new ArgumentNullException("game"); }
            if (audio == null) { throw new ArgumentNullException("audio"); }

            // Sound variable names indexed by track number. Track 0 never reads this table because
            // it maps to XNA's master volume.
            volumetable = new string[] { "Volume0", "Volume1", "Volume2", "Volume3", "Volume4" };

            this.audiomanager = audio;

            this.content = game.Content;

            // Starts from a cleared state, with no song, no bank and no error.
            Reset();

            // XNA's player is static, so this subscription outlives the instance until Dispose
            // removes it.
            XNAMediaPlayer.MediaStateChanged += ExtMediaPlayer_MediaStateChanged;
        }

        private string[] volumetable;

        private void Reset()
        {
            // Unregisters the previous local song's bank from the audio manager before its name is
            // forgotten.
            if (activebank != null)
            {
                this.audiomanager.RemoveBankSet(activebank);
                this.activebank = null;
            }

            basesong = null;
            activesong = null;
            activesound = null;
            IsError = false;
            State = MediaState.Stopped;
            // Puts the shared static XNA player back to plain playback without repeat, mute or
            // shuffle.
            XNAMediaPlayer.IsRepeating = false;
            XNAMediaPlayer.IsMuted = false;
            XNAMediaPlayer.IsShuffled = false;
            XNAMediaPlayer.IsVisualizationEnabled = isvisualizationenable;
        }

        protected override void Dispose(bool disposing)
        {
            Reset();
            // Without this, the static event would keep calling into a disposed instance.
            XNAMediaPlayer.MediaStateChanged -= ExtMediaPlayer_MediaStateChanged;
            base.Dispose(disposing);
        }

        private void ExtMediaPlayer_MediaStateChanged(object sender, EventArgs e)
        {
            //エラーを起こしていたら起こしていたら処理しない
            if (this.IsError) { return; }

            // Transitions are decided from the stored previous state and XNA's current one.
            // Stopped to Paused, and unchanged states, only update oldstate.
            if (oldstate == XNAMediaState.Stopped)
            {
                if (XNAMediaPlayer.State == XNAMediaState.Playing)
                {
                    this.State = MediaState.Playing;

                    // Only local songs have a bank and sound, so library songs play through XNA
                    // alone.
                    if (this.activebank != null && this.activesound != null)
                    {
                        this.audiomanager.Play(this.activebank, this.activesound);
                    }
                }
            }
            else if (oldstate == XNAMediaState.Playing)
            {
                if (XNAMediaPlayer.State == XNAMediaState.Stopped)
                {
                    this.State = MediaState.Stopped;

                    if (!string.IsNullOrEmpty(activesound))
                    {
                        this.audiomanager.Stop(this.activesound);
                    }
                }
                else if (XNAMediaPlayer.State == XNAMediaState.Paused)
                {
                    this.State = MediaState.Paused;

                    if (!string.IsNullOrEmpty(activesound))
                    {
                        this.audiomanager.Pause(this.activesound);
                    }
                }
            }
            else if (oldstate == XNAMediaState.Paused)
            {
                if (XNAMediaPlayer.State == XNAMediaState.Playing)
                {
                    this.State = MediaState.Playing;

                    if (!string.IsNullOrEmpty(activesound))
                    {
                        this.audiomanager.Resume(this.activesound);
                    }
                }
                else if (XNAMediaPlayer.State == XNAMediaState.Stopped)
                {
                    this.State = MediaState.Stopped;

                    if (!string.IsNullOrEmpty(activesound))
                    {
                        this.audiomanager.Stop(this.activesound);
                    }
                }
            }
            // Recorded after handling so the next event compares against this one. This step is
            // skipped while IsError is set.
            oldstate = XNAMediaPlayer.State;
        }


        /// <summary>
        /// 可視化方法用のデータを取得します
        /// </summary>
        /// <param name="visualizationData">可視化データ出力先</param>
        public void GetVisualizationData(VisualizationData visualizationData)
        {
            if (visualizationData == null) { throw new ArgumentNullException("visualizationData"); }

            // Fills the reused internal buffer, then gives its frequency and sample data to the
            // caller's object.
            XNAMediaPlayer.GetVisualizationData(this.visualizationdata);
            visualizationData.Frequencies = visualizationdata.Frequencies;
            visualizationData.Samples = visualizationdata.Samples;
        }

        /// <summary>
        /// 曲を読み込みます
        /// </summary>
        /// <param name="song">曲データ</param>
        public void Load(ISong song)
        {
            if (song == null) { throw new ArgumentNullException("song"); }

            // Stops the previous song, so its backing sound stops too, and clears it and its bank
            // before loading the new one.
            if (this.activesong != null && !this.IsError)
            {
                XNAMediaPlayer.Stop();
            }
            Reset();

            //情報を取得
            if (song.GetType() == typeof(Song_local))
            {
                Song_local songlocal = (Song_local)song;
                // The XNA song is loaded through the content manager by asset name. The companion
                // sound is not started here but by the state handler when playback begins.
                this.basesong = content.Load<Microsoft.Xna.Framework.Media.Song>(songlocal.SongData);
                this.activebank = songlocal.BankName;
                this.activesound = songlocal.SoundName;
                this.audiomanager.AddBankSet(songlocal.BankName);
            }
            else if (song.GetType() == typeof(Song_Ext))
            {
                Song_Ext songExt = (Song_Ext)song;
                // Library songs already carry an XNA song, so no bank or sound is set.
                basesong = songExt.SongData;
            }
            // Matches the Stopped state that Reset set, so the next Playing event counts as a
            // fresh start.
            oldstate = XNAMediaState.Stopped;
            this.activesong = song;
        }

        /// <summary>
        /// 再生を開始します
        /// </summary>
        public void Play()
        {
            // Only forwards to XNA; State and the companion sound change in MediaStateChanged.
            // Like the other playback methods, it throws when no song is loaded or after control
            // was lost.
            if (activesong == null) { throw new InvalidOperationException("曲データが読み込まれていません。"); }
            if (this.IsError) { throw new InvalidOperationException("回復不可能なエラーが発生した為実行できません。"); }

            XNAMediaPlayer.Play(this.basesong);
        }

        /// <summary>
        /// 再生を一時停止します
        /// </summary>
        public void Pause()
        {
            if (activesong == null) { throw new InvalidOperationException("曲データが読み込まれていません。"); }
            if (this.IsError) { throw new InvalidOperationException("回復不可能なエラーが発生した為実行できません。"); }

            XNAMediaPlayer.Pause();
        }

        /// <summary>
        /// 再生を再開します
        /// </summary>
        public void Resume()
        {
            if (activesong == null) { throw new InvalidOperationException("曲データが読み込まれていません。"); }
            if (this.IsError) { throw new InvalidOperationException("回復不可能なエラーが発生した為実行できません。"); }

            XNAMediaPlayer.Resume();
        }

        /// <summary>
        /// 再生を停止します
        /// </summary>
        public void Stop()
        {
            if (activesong == null) { throw new InvalidOperationException("曲データが読み込まれていません。"); }
            if (this.IsError) { throw new InvalidOperationException("回復不可能なエラーが発生した為実行できません。"); }

            XNAMediaPlayer.Stop();
        }

        /// <summary>
        /// 再生のボリュームを設定します
        /// </summary>
        /// <param name="track">トラック番号</param>
        public void SetVolume(int track, float value)
        {
            if (activesong == null) { throw new InvalidOperationException("曲データが読み込まれていません。"); }
            if (this.IsError) { throw new InvalidOperationException("回復不可能なエラーが発生した為実行できません。"); }

            //トラックが0の時はメインボリュームを設定
            if (track == 0)
            {
                XNAMediaPlayer.Volume = value;
            }
            //以外はAudioManagerを利用して設定
            else if(!string.IsNullOrEmpty(this.activesound))
            {
                // Tracks 1 to 4 set Volume1 to Volume4 on the companion sound, and any other index
                // throws IndexOutOfRangeException. Library songs have no sound, so they ignore
                // non-zero tracks.
                audiomanager.SetSoundVariable(activesound, volumetable[track], value);
            }
        }

        /// <summary>
        /// 再生のボリュームを取得します
        /// </summary>
        /// <param name="track">トラック番号</param>
        /// <returns>ボリューム</returns>
        public float GetVolume(int track)
        {
            if (activesong == null) { throw new InvalidOperationException("曲データが読み込まれていません。"); }
            if (this.IsError) { throw new InvalidOperationException("回復不可能なエラーが発生した為実行できません。"); }

            //トラックが0の時はメインボリュームを取得
            if (track == 0)
            {
                return XNAMediaPlayer.Volume;
            }

            // Uses the same track mapping as SetVolume; for example, track 2 reads the sound
            // variable Volume2.
            return audiomanager.GetSoundVariable(activesound, volumetable[track]);
        }

        /// <summary>
        /// 再生するに足る曲データを検索し、コレクションとして取得します。
        /// </summary>
        /// <returns>曲データの配列</returns>
        public SongCollection FindSongs(FindTargetType type)
        {
            List<ISong> list = new List<ISong>();

            // All lists local songs before library songs. An enum value outside these cases
            // returns an empty collection.
            switch (type)
            {
                case FindTargetType.All:
                    FindSongs_local(list);
                    FindSongs_Ext(list);
                    break;
                case FindTargetType.Extention:
                    FindSongs_Ext(list);
                    break;
                case FindTargetType.Local:
                    FindSongs_local(list);
                    break;
            }

            return new SongCollection(list.ToArray());
        }

        private void FindSongs_local(List<ISong> outputlist)
        {
            if (outputlist == null) { throw new ArgumentNullException("outputlist"); }

            //ゲームルートの"Song"ディレクトリからデータを取得
            string[] temp = Directory.GetFiles(content.RootDirectory + "/Song");
            Song_local song;
            foreach (string file in temp)
            {
                // Each file in the folder is loaded as a Song_local asset by its name without
                // extension, so every file there must be such an asset or Load throws. A missing
                // folder makes GetFiles throw.
                song = content.Load<Song_local>("Song/" + Path.GetFileNameWithoutExtension(file));
                outputlist.Add(song);
            }
        }

        private void FindSongs_Ext(List<ISong> outputlist)
        {
            if (outputlist == null) { throw new ArgumentNullException("outputlist"); }

            // Opens the system media library and wraps each of its songs for playback through XNA
            // alone.
            Microsoft.Xna.Framework.Media.MediaLibrary lib = new Microsoft.Xna.Framework.Media.MediaLibrary();
            Microsoft.Xna.Framework.Media.SongCollection songs = lib.Songs;

            Song_Ext song;

            foreach (Microsoft.Xna.Framework.Media.Song s in songs)
            {
                song = new Song_Ext(s);
                outputlist.Add(song);
            }
            // The library is disposed once its songs are read.
            lib.Dispose();
        }

        public override void Update(Microsoft.Xna.Framework.GameTime gameTime)
        {
            // Losing control sets IsError once, marks State stopped and silences the companion
            // sound. After that, the public playback methods throw.
            if (!XNAMediaPlayer.GameHasControl & !this.IsError)
            {
                this.IsError = true;
                this.State = MediaState.Stopped;
                if (!string.IsNullOrEmpty(this.activesound))
                {
                    this.audiomanager.Stop(this.activesound);
                }
            }
            else if (XNAMediaPlayer.GameHasControl && IsError)
            {
                // Once control returns, Reset clears the error but also unloads the song, so Load
                // must be called again before Play.
                Reset();
            }
        }
    }
}
