/*
 * Shared store for one UI definition: a font, localized text and name-keyed dictionaries of files,
 * parts, timelines, scenes and skins. Nodes and parts keep a reference to this object and resolve
 * names through these dictionaries. The Add methods insert only when the name is free, so the
 * first entry under a name wins. The Remove methods search by reference and drop the first key
 * that holds that object.
 */
using System;
using System.Collections.Generic;

namespace Hound.UI
{
	/// <summary>
	/// UIに関するデータを構成する基本クラスです。
	/// </summary>
	public class UIData : IDisposable
	{
		private Hound.Graphics.SpriteFontEx font;
		/// <summary>
		/// フォントを取得、設定します。
		/// </summary>
		public Hound.Graphics.SpriteFontEx Font
		{
			get { return font; }
			set { font = value; }
		}
		private Hound.Text.LocalizedTextDictionary textlist;
		/// <summary>
		/// 翻訳データを取得、設定します。
		/// </summary>
		public Hound.Text.LocalizedTextDictionary TextList
		{
			get { return textlist; }
			set { textlist = value; }
		}

		private Microsoft.Xna.Framework.Content.ContentManager content;
		/// <summary>
		/// コンテンツコンテナを取得します。
		/// </summary>
		public Microsoft.Xna.Framework.Content.ContentManager Content
		{
			get { return content; }
		}

		private Dictionary<string, Filedata> files = new Dictionary<string, Filedata>();
		/// <summary>
		/// ファイルデータを取得します。
		/// </summary>
		public Dictionary<string, Filedata> Files
		{
			get { return files; }
		}

		/// <summary>
		/// Has no Add method; a PartsData enters this dictionary through its own Name setter, which
		/// also removes its old key on rename.
		/// </summary>
		private Dictionary<string, PartsData> parts = new Dictionary<string, PartsData>();
		/// <summary>
		/// パーツデータを取得します。
		/// </summary>
		public Dictionary<string, PartsData> Parts
		{
			get { return parts; }
		}

		private Dictionary<string, TimeLineData> timelines = new Dictionary<string, TimeLineData>();
		/// <summary>
		/// タイムラインデータを取得します。
		/// </summary>
		public Dictionary<string, TimeLineData> TimeLines
		{
			get { return timelines; }
		}

		private Dictionary<string, SceneData> scenes = new Dictionary<string, SceneData>();
		/// <summary>
		/// シーンリストを取得します。
		/// </summary>
		public Dictionary<string, SceneData> Scenes
		{
			get { return scenes; }
		}

		private Dictionary<string, SkinData> skins = new Dictionary<string, SkinData>();
		/// <summary>
		/// UIスキンを取得します。
		/// </summary>
		public Dictionary<string, SkinData> Skins
		{
			get { return skins; }
		}

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		public UIData()
		{
		}

		/// <summary>
		/// オブジェクトを解放します。
		/// </summary>
		public void Dispose()
		{

		}

		/// <summary>
		/// ファイルデータを追加します。
		/// </summary>
		/// <param name="data">データ</param>
		public void AddFileData(Filedata data)
		{
			// An existing entry under the same AssetName is kept and the new data is dropped
			// without notice; a null AssetName throws from ContainsKey.
			if (!this.Files.ContainsKey(data.AssetName))
			{
				this.Files[data.AssetName] = data;
			}
		}

		/// <summary>
		/// ファイルデータを削除します。
		/// </summary>
		/// <param name="data">データ</param>
		public void RemoveFileData(Filedata data)
		{
			// A linear search by reference, since no key is passed; if the object is stored under
			// two names, only the first one found is removed.
			foreach (KeyValuePair<string, Filedata> pair in this.files)
			{
				if (pair.Value == data)
				{
					this.files.Remove(pair.Key);
					// Returning right after Remove means the loop never goes on over the changed
					// dictionary.
					return;
				}
			}
		}

		/// <summary>
		/// パーツデータを削除する。
		/// </summary>
		/// <param name="data">データ</param>
		public void RemovePartsData(PartsData data)
		{
			foreach (KeyValuePair<string, PartsData> pair in this.Parts)
			{
				if (pair.Value == data)
				{
					this.Parts.Remove(pair.Key);
					return;
				}
			}
		}

		/// <summary>
		/// タイムラインデータを追加する。
		/// </summary>
		/// <param name="data">データ</param>
		public void AddTimeLineData(TimeLineData data)
		{
			// Keyed by data.Name at the time it is added; renaming the timeline later does not
			// move its key.
			if (!this.timelines.ContainsKey(data.Name))
			{
				this.timelines[data.Name] = data;
			}
		}

		/// <summary>
		/// タイムラインデータを削除する。
		/// </summary>
		/// <param name="data">データ</param>
		public void RemoveTimeLineData(TimeLineData data)
		{
			foreach (KeyValuePair<string, TimeLineData> pair in this.timelines)
			{
				if (pair.Value == data)
				{
					this.timelines.Remove(pair.Key);
					return;
				}
			}
		}

		/// <summary>
		/// シーンデータを追加する。
		/// </summary>
		/// <param name="data">データ</param>
		public void AddSceneData(SceneData data)
		{
			// Same rule as the other Add methods: a second scene with the same Name is ignored.
			if (!this.scenes.ContainsKey(data.Name))
			{
				this.scenes[data.Name] = data;
			}
		}

		/// <summary>
		/// シーンデータを削除する。
		/// </summary>
		/// <param name="data">データ</param>
		public void RemoveSceneData(SceneData data)
		{
			// Works by reference, so a cloned scene with the same name is not removed in place of
			// the original.
			foreach (KeyValuePair<string, SceneData> pair in this.scenes)
			{
				if (pair.Value == data)
				{
					this.scenes.Remove(pair.Key);
					return;
				}
			}
		}

		/// <summary>
		/// スキンデータを追加する。
		/// </summary>
		/// <param name="data">データ</param>
		public void AddSkinData(SkinData data)
		{
			// Skins added here are found by SkinNode.Skins lookups made afterward; earlier lookups
			// keep whatever SkinsData they found.
			if (!this.skins.ContainsKey(data.Name))
			{
				this.skins[data.Name] = data;
			}
		}

		/// <summary>
		/// スキンデータを削除する。
		/// </summary>
		/// <param name="data">データ</param>
		public void RemoveSkinData(SkinData data)
		{
			foreach (KeyValuePair<string, SkinData> pair in this.skins)
			{
				if (pair.Value == data)
				{
					this.skins.Remove(pair.Key);
					return;
				}
			}
		}
	}
}
