using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace Hound.Audio
{
    /// <summary>
    /// <seealso cref="AudioEngine" />の登録及び操作機能を提供する<seealso cref="GameComponent" />。
    /// </summary>
    public class AudioManager : GameComponent
    {
        /// <summary>所有する<seealso cref="AudioEngine" />。</summary>
        AudioEngine audioEngine;
        /// <summary>追加されているファイルへの基準となるパス。</summary>
        Uri basepath;
        /// <summary>所有する<seealso cref="WaveBank" />の登録済みリスト。</summary>
        Dictionary<string, WaveBank> waveBanks = new Dictionary<string, WaveBank>();
        /// <summary>所有する<seealso cref="SoundBank" />の登録済みリスト。</summary>
        Dictionary<string, SoundBank> soundBanks = new Dictionary<string, SoundBank>();
        /// <summary>鳴っているSound一覧。</summary>
        Dictionary<string, Cue> cuelist = new Dictionary<string, Cue>();

        /// <summary>
        /// <seealso cref="AudioManager" />の新しい空のインスタンスを初期化する。
        /// </summary>
        /// <param name="game">
        /// <seealso cref="AudioManager" />を保持する<seealso cref="Game" />。
        /// </param>
        /// <param name="xgsfile">
        /// 利用するxgsファイルへの相対、または絶対パス。
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// 引数が指定されない場合にスローされる。
        /// </exception>
        public AudioManager(Game game, string xgsfile) : base(game)
        {
            // An empty path also throws ArgumentNullException, not only null.
            if (String.IsNullOrEmpty(xgsfile))
                throw new ArgumentNullException("xgsfile");
            // The trailing "/" makes GetDirectoryName return the full path of the xgs file itself.
            // Resolving a bank name against that Uri replaces its last segment, so banks load from
            // the xgs file's folder. For example, "Audio/game.xgs" under C:\g with bank "bgm"
            // gives C:\g\Audio\bgm.xsb.
            string str = Path.GetFullPath(xgsfile) + "/";
            this.basepath = new Uri(Path.GetDirectoryName(str));
            audioEngine = new AudioEngine(xgsfile);
        }
        /// <summary>
        /// リソースを解放し、このインスタンスによって使用されているアンマネージ リソースの解放またはリセットに関連付けられているアプリケーション定義のタスクを実行します。
        /// </summary>
        /// <param name="disposing">
        /// マネージ リソースとアンマネージ リソースの両方を解放する場合は true。アンマネージ リソースだけを解放する場合は false。
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Cues are stopped and disposed first, then wave banks, then sound banks, and the
            // engine last, because every bank was created on this engine.
            AllStop();
            //全てのウェーブバンクを解放する
            foreach (var item in waveBanks)
            {
                // The IsDisposed check skips a bank that was already disposed elsewhere.
                if (item.Value != null && !item.Value.IsDisposed)
                {
                    item.Value.Dispose();
                }
            }
            waveBanks.Clear();
            //全てのサウンドバンクを解放する
            foreach (var item in soundBanks)
            {
                if (item.Value != null && !item.Value.IsDisposed)
                {
                    item.Value.Dispose();
                }
            }
            soundBanks.Clear();
            //AudioEngineを解放する
            if (audioEngine != null && !audioEngine.IsDisposed)
            {
                audioEngine.Dispose();
            }
            //スーパークラスの処理を実行する
            base.Dispose(disposing);
        }
        /// <summary>
        /// 指定された名前の<seealso cref="AudioManager" />に関連付けられたグローバル変数の現在の値を取得する。
        /// </summary>
        /// <param name="name">
        /// グローバル変数の名前。
        /// </param>
        /// <returns>
        /// 指定された名前のグローバル変数の現在の値。
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// 引数が指定されない場合にスローされる。
        /// </exception>
        public float GetGlobalVariable(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
            return audioEngine.GetGlobalVariable(name);
        }
        /// <summary>
        /// 指定された名前でグローバル変数の値を設定する。
        /// </summary>
        /// <param name="name">
        /// グローバル変数の名前。
        /// </param>
        /// <param name="value">
        /// グローバル変数の設定する値。
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// 引数が指定されない場合にスローされる。
        /// </exception>
        public void SetGlobalVariable(string name, float value)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
            audioEngine.SetGlobalVariable(name, value);
        }
        /// <summary>
        /// サウンドのインスタンス変数の値を設定する。
        /// </summary>
        /// <param name="sound">
        /// サウンド名。
        /// </param>
        /// <param name="name">
        /// インスタンス変数の名前。
        /// </param>
        /// <param name="value">
        /// インスタンス変数に設定する値。
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// 引数が指定されない場合にスローされる。
        /// </exception>
        public void SetSoundVariable(string sound, string name, float value)
        {
            if (string.IsNullOrEmpty(sound)) throw new ArgumentNullException("sound");
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
            Cue cue;
            // An unknown or untracked sound name is silently ignored here, whereas
            // GetSoundVariable throws for it.
            if (cuelist.TryGetValue(sound, out cue))
            {
                cue.SetVariable(name, value);
            }
        }
        /// <summary>
        /// サウンドのインスタンス変数の現在の値を取得する。
        /// </summary>
        /// <param name="sound">
        /// サウンド名。
        /// </param>
        /// <param name="name">
        /// インスタンス変数の名前。
        /// </param>
        /// <returns>
        /// サウンドのインスタンス変数の現在の値。
        /// </returns>
        /// <exception cref="InvalidOperationException">
        /// 再生中のサウンドに見つからないサウンド名が指定された場合にスローされる。
        /// </exception>
        /// <exception cref="ArgumentNullException">
        /// 引数が指定されない場合にスローされる。
        /// </exception>
        public float GetSoundVariable(string sound, string name)
        {
            if (string.IsNullOrEmpty(sound)) throw new ArgumentNullException("sound");
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
            Cue cue;
            // Only cues started through Play are tracked, so a cue started by PlaySE is never
            // found here.
            if (!cuelist.TryGetValue(sound, out cue))
            {
                throw new InvalidOperationException("指定のサウンドが見つかりません。");
            }
            return cue.GetVariable(name);
        }
        /// <summary>
        /// <seealso cref="AudioManager" />にサウンドバンクを名前で追加する。
        /// </summary>
        /// <param name="name">
        /// 登録するサウンドバンクの名前。
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// 引数が指定されない場合にスローされる。
        /// </exception>
        public void AddSoundBank(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
            // Adding an existing name again disposes the old bank and reloads the file, so the
            // name always maps to a freshly loaded bank.
            if (soundBanks.ContainsKey(name))
            {
                soundBanks[name].Dispose();
                soundBanks.Remove(name);
            }
            // For example, name "bgm" loads "bgm.xsb" from the xgs file's folder.
            Uri soundbankpath = new Uri(basepath, name + ".xsb");
            var soundbank = new SoundBank(audioEngine, soundbankpath.LocalPath);
            soundBanks.Add(name, soundbank);
        }
        /// <summary>
        /// <seealso cref="AudioManager" />からサウンドバンクを名前を利用し削除する。
        /// </summary>
        /// <param name="name">削除するサウンドバンクの名前。</param>
        /// <exception cref="ArgumentNullException">
        /// 引数が指定されない場合にスローされる。
        /// </exception>
        public void RemoveSoundBank(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
            SoundBank soundbank;
            if (soundBanks.TryGetValue(name, out soundbank)) soundbank.Dispose();
            soundBanks.Remove(name);
        }
        /// <summary>
        /// <seealso cref="AudioManager" />にウェーブバンクを名前で追加する。
        /// </summary>
        /// <param name="name">
        /// 登録するウェーブバンクの名前。
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// 引数が指定されない場合にスローされる。
        /// </exception>
        public void AddWaveBank(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
            if (waveBanks.ContainsKey(name))
            {
                waveBanks[name].Dispose();
                waveBanks.Remove(name);
            }
            Uri wavebankpath = new Uri(basepath, name + ".xwb");
            var wavebank = new WaveBank(audioEngine, wavebankpath.LocalPath);
            waveBanks.Add(name, wavebank);
        }
        /// <summary>
        /// <seealso cref="AudioManager" />からウェーブバンクを名前を利用し削除する。
        /// </summary>
        /// <param name="name">削除するウェーブバンクの名前。</param>
        /// <exception cref="ArgumentNullException">
        /// 引数が指定されない場合にスローされる。
        /// </exception>
        public void RemoveWaveBank(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
            WaveBank wavebank;
            if (waveBanks.TryGetValue(name, out wavebank)) wavebank.Dispose();
            waveBanks.Remove(name);
        }
        /// <summary>
        /// <seealso cref="AudioManager" />にサウンドバンク及びウェーブバンクを名前で一まとめに追加する。
        /// </summary>
        /// <param name="name">ファイルのベース名。</param>
        public void AddBankSet(string name)
        {
            // The wave bank is loaded before the sound bank of the same base name: "bgm" loads
            // bgm.xwb, then bgm.xsb.
            AddWaveBank(name);
            AddSoundBank(name);
        }
        /// <summary>
        /// <seealso cref="AudioManager" />からサウンドバンク及びウェーブバンクを名前で一まとめに削除する。
        /// </summary>
        /// <param name="name">ファイルのベース名。</param>
        public void RemoveBankSet(string name)
        {
            RemoveWaveBank(name);
            RemoveSoundBank(name);
        }
        /// <summary>
        /// SEを再生します。
        /// </summary>
        /// <param name="bank">再生するキューが完成なサウンド バンクの名前。</param>
        /// <param name="name">取得する Cue の名前。</param>
        /// <exception cref="ArgumentNullException">
        /// 引数が指定されない場合にスローされる。
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// 引数のBankが登録されていない場合にスローされる。
        /// </exception>
        public void PlaySE(string bank, string name)
        {
            if (string.IsNullOrEmpty(bank))
                throw new ArgumentNullException("bank");
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");
            SoundBank item;
            if (!soundBanks.TryGetValue(bank, out item))
                throw new InvalidOperationException(bank + "が未登録です。");
            // PlayCue starts a cue that is not stored in cuelist, so Pause, Resume, Stop and the
            // sound variable methods cannot reach it.
            item.PlayCue(name);
        }
        /// <summary>
        /// BGM等、キューに保存される音源を再生します。
        /// </summary>
        /// <param name="bank">再生するキューが完成なサウンド バンクの名前。</param>
        /// <param name="name">取得する Cue の名前。</param>
        /// <exception cref="ArgumentNullException">
        /// 引数が指定されない場合にスローされる。
        /// </exception>
        public void Play(string bank, string name)
        {
            Play(bank, name, null, null);
        }
        /// <summary>
        /// BGM等、キューに保存される音源を再生します。
        /// </summary>
        /// <param name="bank">再生するキューが完成なサウンド バンクの名前。</param>
        /// <param name="name">取得する Cue の名前。</param>
        /// <param name="listener">3D再生に用いる<seealso cref="AudioListener" />。</param>
        /// <param name="emitter">3D再生に用いる<seealso cref="AudioEmitter" />。</param>
        /// <exception cref="ArgumentNullException">
        /// 引数が指定されない場合にスローされる。
        /// </exception>
        public void Play(string bank, string name, AudioListener listener, AudioEmitter emitter)
        {
            if (String.IsNullOrEmpty(bank))
                throw new ArgumentNullException("bank");
            if (String.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");
            //既に同名のCueがあったら停止して一覧から外す
            Cue temp;
            // cuelist is keyed by cue name only, so the same name from two banks shares one slot.
            // Starting that name again stops the old cue at once.
            if (cuelist.TryGetValue(name, out temp))
            {
                if(temp.IsPlaying) temp.Stop(AudioStopOptions.Immediate);
                temp.Dispose();
                cuelist.Remove(name);
            }

            SoundBank item;
            // An unregistered bank plays nothing, yet any earlier cue with this name has already
            // been stopped and removed above.
            if(soundBanks.TryGetValue(bank,out item))
            {
                var cue = item.GetCue(name);
                if (cue != null)
                {
                    // 3D positioning is applied before Play and needs both listener and emitter.
                    // If either is null, the cue plays without it.
                    if (listener != null && emitter != null) { cue.Apply3D(listener, emitter); }
                    // The cue is recorded before it starts so that Pause, Resume and Stop can find
                    // it by name.
                    cuelist.Add(name, cue);
                    cue.Play();
                }
            }
        }
        /// <summary>
        /// 指定したキューを一時停止します。
        /// </summary>
        /// <param name="name">Cueの名前。</param>
        /// <exception cref="ArgumentNullException">
        /// 引数が指定されない場合にスローされる。
        /// </exception>
        public void Pause(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
            Cue cue;
            // Only a playing cue is paused. Its entry stays in cuelist so Resume can find it.
            if (cuelist.TryGetValue(name, out cue) && cue.IsPlaying)
            {
                cue.Pause();
            }
        }
        /// <summary>
        /// 現在停止している、指定したキューを再開します。
        /// </summary>
        /// <param name="name">Cueの名前。</param>
        /// <exception cref="ArgumentNullException">
        /// 引数が指定されない場合にスローされる。
        /// </exception>
        public void Resume(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
            Cue cue;
            if (cuelist.TryGetValue(name, out cue) && cue.IsPaused)
            {
                cue.Resume();
            }
        }
        /// <summary>
        /// 指定したキューを停止します。
        /// </summary>
        /// <param name="name">Cueの名前。</param>
        /// <exception cref="ArgumentNullException">
        /// 引数が指定されない場合にスローされる。
        /// </exception>
        public void Stop(string name)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentNullException("name");
            Cue cue;
            // A cue that is not playing stays in cuelist. It is dropped only by a later Play of
            // the same name or by AllStop.
            if (cuelist.TryGetValue(name, out cue) && cue.IsPlaying)
            {
                cue.Stop(AudioStopOptions.Immediate);
                cue.Dispose();
                cuelist.Remove(name);
            }
        }
        /// <summary>
        /// 現在の全ての音源を停止します。
        /// </summary>
        public void AllStop()
        {
            // Every tracked cue is disposed, whether playing or not, and the list is emptied.
            // Dispose relies on this to clear cues before the banks go.
            foreach (var item in cuelist)
            {
                if (item.Value.IsPlaying)
                {
                    item.Value.Stop(AudioStopOptions.Immediate);
                }
                item.Value.Dispose();
            }
            cuelist.Clear();
        }
        /// <summary>
        /// <seealso cref="AudioManager" />の状態を更新する。
        /// </summary>
        /// <param name="gameTime">
        /// スナップショットのタイミング。
        /// </param>
        /// <exception cref="InvalidOperationException">
        /// 所有する<seealso cref="AudioEngine" />に何らかの問題がある場合にスローされる。
        /// </exception>
        public override void Update(GameTime gameTime)
        {
            // This throws once the engine is disposed, so Update must not run after Dispose.
            // AudioEngine.Update has to run every frame for cues to advance.
            if (audioEngine == null || audioEngine.IsDisposed) throw new InvalidOperationException();
            this.audioEngine.Update();
        }
    }
}
