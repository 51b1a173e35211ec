/*
 * Models a GeoJSON FeatureCollection of point features, where each feature has a point geometry
 * and a dynamic property bag. The Type getters are fixed, so a serializer writes the GeoJSON type
 * members without callers setting them.
 */
using System;
using System.Collections.Generic;

namespace CALRIBEX.LANVARO.CMS.Api.Server 
{
	public class GeoJsonFeedData
	{
		public GeoJsonFeedData()
		{
			this.Features = new List<GeoJsonFeature>();
		}
		
		public string Type
		{
			get
			{
				return "FeatureCollection";
			}
		}
		
		public List<GeoJsonFeature> Features { get; set; }
	}
	
	public class GeoJsonFeature
	{
		public GeoJsonFeature()
		{
			this.Geometry = new GeoJsonGeometry();
			this.Properties = new System.Dynamic.ExpandoObject();
		}

		public object Properties { get; set; }
		
		public string Type
		{
			get
			{
				return "Feature";
			}
		}

		public string ID { get; set; }

		public GeoJsonGeometry Geometry { get; set; }
	}
	
	public class GeoJsonGeometry
	{
		public GeoJsonGeometry()
		{
			this.Coordinates = new List<Double>();
		}
		
		public string Type
		{
			get
			{
				return "Point";
			}
		}
		
		/// <summary>
		/// GeoJSON orders a position as longitude then latitude. Nothing here checks how many
		/// values the list holds or in what order.
		/// </summary>
		public List<Double> Coordinates { get; set; }
	}
}
