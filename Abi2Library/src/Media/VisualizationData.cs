/*
 * Holds audio frequency and sample readings as read-only collections. The parameterless form wraps
 * its own 256-entry arrays, so writes to those arrays show through the collections.
 */
namespace Abi_2_Library.Media
{
	public class VisualizationData
	{
		internal float[] frequencies;
		internal float[] samples;
		public System.Collections.ObjectModel.ReadOnlyCollection<float> Frequencies{ get; internal set; }
		public System.Collections.ObjectModel.ReadOnlyCollection<float> Samples{ get; internal set; }
		/// <summary>
		/// The internal arrays stay null here; only the collections from the XNA data are kept.
		/// </summary>
		internal VisualizationData( Microsoft.Xna.Framework.Media.VisualizationData xvd )
		{
			this.Frequencies = xvd.Frequencies;
			this.Samples = xvd.Samples;
		}
		public VisualizationData()
		{
			this.frequencies = new float[ 256 ];
			this.samples = new float[ 256 ];
			this.Frequencies = new System.Collections.ObjectModel.ReadOnlyCollection< float >( this.frequencies );
			this.Samples = new System.Collections.ObjectModel.ReadOnlyCollection< float >( this.samples );
		}
	}
}
