/*
 * Holds shared stage tuning as public fields with defaults: rhythm-track timing, game-over angle
 * limits, SEP and score caps, rank and icon lookup tables, field creation parameters, and the
 * constants used for score calculation. The fixed-size arrays start zeroed, and the jagged tables
 * and text start null, so they carry no values until assigned. It has the same fields as the
 * credit stage's version and adds the score constants.
 */
#region Using Statements
using Microsoft.Xna.Framework;
#endregion

namespace Abi_2_Library.Stage
{
    public class StageCommonData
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
		/// This table has three levels of nesting, where the credit stage version has two.
		/// </summary>
		public int[][][] StageRunkTable;			//ﾗﾝｸ算出用テーブル
		public int[][] StageIconTable;				//ｱｲｺﾝ算出用テーブル
        public int MaxScore = 20;					//ｽｺｱ最大値

        public FieldCreationParameters FieldParameters = new FieldCreationParameters();

        public bool UseController = true;		//コントローラ使用
        public bool OffMainPart = true;			//メインパート出力

        #region ｽｺｱ計算用定数

		public int[] colorscoretable = new int[4];			//	ｺｰﾄﾞｶﾗｰｽｺｱ
        public float[] matchcolorbonustable = new float[4]; //	ﾏｯﾁｺｰﾄﾞｶﾗｰﾎﾞｰﾅｽﾗﾝｸ
		public int Mismatchbonus = 400;				//	ﾏｯﾁｺｰﾄﾞｶﾗｰﾎﾞｰﾅｽ
		public int[] phraseTable = new int[4];				//	ﾌﾚｰｽﾞ数ｼｰｹﾝｽ
		public int matchphrasebonus = 2;			//	ﾌﾚｰｽﾞ数ﾏｯﾁﾎﾞｰﾅｽ
		public int Mismatchphrasebonus = 400;		//	ﾌﾚｰｽﾞ数ﾏｯﾁﾎﾞｰﾅｽ
		public int[] chainphrasetable = new int[4];			//	ﾁｪｲﾝﾌﾚｰｽﾞ数ｼｰｹﾝｽ
		public int[] chainscoretable = new int[4];			//	ﾁｪｲﾝﾌﾚｰｽﾞ数ｽｺｱｼｰｹﾝｽ
		public int TwoChainBonus = 100;				//	2連鎖ﾎﾞｰﾅｽ
		public int ThreeChainBonus = 120;			//	3連鎖ﾎﾞｰﾅｽ
		public int FourChainBonus = 150;			//	4連鎖ﾎﾞｰﾅｽ
		public int Max_SSBonus = 290;				//	星5
		public int PerCussionBonus = 70;			//	打楽器ﾏｯﾁﾎﾞｰﾅｽ
		public int CatchSEPBonus = 1000;			//	SEPｷｬｯﾁﾎﾞｰﾅｽ
		public int TimeBonusOffset = 100;			//	余裕分ﾎﾞｰﾅｽｵﾌｾｯﾄ値

		#endregion

        #region テキスト

        public string[][] YellowSEPSE;				//	SEP20以下
        
        #endregion
    }
}
