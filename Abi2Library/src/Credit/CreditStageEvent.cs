/*
 * Plain data records for credit-sequence events: a base with event type, time and text, plus
 * subclasses that add a wire color or a tempo value.
 */
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Abi_2_Library.Credit
{
	/// <summary>
	/// クレジットでのイベントデータ
	/// </summary>
	public class CreditStageEvent
	{
		public CreditStageEventType Type;
		public int Time;
		public string String;
	}

	/// <summary>
	/// ワイヤー色変更
	/// </summary>
	public class CreditStageEvent_WireColor : CreditStageEvent
	{
		public Color Color;
	}

	/// <summary>
	/// テンポ変更
	/// </summary>
	public class CreditStageEvent_Tempo : CreditStageEvent
	{
		public int Value;
	}
}
