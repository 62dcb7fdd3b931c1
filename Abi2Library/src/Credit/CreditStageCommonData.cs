/*
 * Holds a credit stage's tuning values as public fields with defaults: the rhythm-track start
 * offset, small fixed-size timing and game-over angle arrays, SEP and score caps, rank and icon
 * lookup tables, and field creation parameters. The fixed-size arrays start zeroed, and the jagged
 * tables and the text start null until something assigns them.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Abi_2_Library.Stage;

namespace Abi_2_Library.Credit
{
    public class CreditStageCommonData
    {
        public float StartOffset = 3f;				//リズムトラック開始オフセットタイム
        public int[] PhrasetoTime = new int[3];		//16分音符１つをフレーズゲージ換算した時の経過時間
        public int[] MaxAddTime = new int[3];		//演奏で得られる追加可能時間の上限
        public int[] TrackOffseTime = new int[3];	//マッチ開始後のオフセットタイム
        public bool[] EasyAutoTrack = new bool[4];	//EasyのPianoとBassを自動演奏するフラグ

        public int[] GameOverRimit = new int[15];	//ゲームオーバ角度
        public int[] GameOverRimitOffset = new int[3];	//ゲームオーバ角度のオフセット

        public int MaxSep = 50;						//SEP最大値
        /// <summary>
        /// This table has two levels of nesting, where the stage version of it has three.
        /// </summary>
        public int[][] StageRunkTable;			//ﾗﾝｸ算出用テーブル
        public int[][] StageIconTable;				//ｱｲｺﾝ算出用テーブル
        public int MaxScore = 20;					//ｽｺｱ最大値

        public FieldCreationParameters FieldParameters = new FieldCreationParameters();

        public bool UseController = true;		//コントローラ使用
        public bool OffMainPart = true;			//メインパート出力

        #region テキスト
        public string[][] YellowSEPSE;				//	SEP20以下
        #endregion
    }
}
