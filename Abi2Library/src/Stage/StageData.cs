/*
 * Settings record for one stage: text fields for the title, song, artist and asset names, plus
 * gameplay values. Fields not set elsewhere keep the defaults shown, such as ID 1 and title
 * texture "03".
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Abi_2_Library.Stage
{
	public class StageData
	{
		public string Title;
		public int ID = 1;
		public string Visualizer;
		public string TitleTex = "03";
		public FieldCreationParameters FieldParameters = new FieldCreationParameters();
		public string SongName;
		public string Artist;
		public string Profile;
		public string PlacementData;
		public string Jacket;
		public string QRCode;
		public string WatchBgm;
		public bool UseController = true;			// コントローラーを使用するか
        public bool OffMainPart = true;              // main.txtを使用しない
		public int GameOverDecisionTime = 20000;
		public int GameOverTrackCount = 1;
		public int GameLevel = 1;
		public Vector3 DisableColorScale;
		public Vector3 PlayedColorScale;

        /// <summary>
        /// The two trial flags are independent and both default to false.
        /// </summary>
        public bool TrialSinglePlay;           // 体験版モードでシングルプレイ限定か
        public bool TrialMultiPlay;            // 体験版モードでマルチプレイ限定か
    }
}
