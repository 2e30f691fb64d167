/*
 * Data asset holding a list of scheduled entries; when enabled, it parses each entry's start, end,
 * reset and show text into date and time-span fields. The date texts 'Now' and 'Never' are
 * keywords, other date text goes to TimeUtils, and empty or unparsable spans become zero.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Runtime.Serialization.Formatters.Binary;

namespace CVA
{
	public class CVADataList : ScriptableObject
	{
		public List<Data>				data = new List<Data>();
		
		public CVADataList()
		{}

        private static DateTime Now {
            get {
                // In the editor outside play mode the local machine clock is used; otherwise the
                // value comes from TimeUtils.GetPSTDateTime.
                if ( Application.isEditor && !Application.isPlaying )
                    return DateTime.Now;

                return TimeUtils.GetPSTDateTime();
            }
        }

        // This method parse from dumbass date typed into the file to dt object
        public static DateTime GetDateTime(string data) {
			if (data.Equals("Now", StringComparison.InvariantCultureIgnoreCase)){
                // Matching ignores case; 'Now' gives the current time minus one day.
                return Now.Add( new TimeSpan( -1, 0, 0, 0 ) );
            }
			
			if (data.Equals("Never", StringComparison.InvariantCultureIgnoreCase)){
                // 'Never' lands 99999 days ahead, about 274 years.
                return Now.Add( new TimeSpan( 99999, 0, 0, 0 ) );
            }

            return TimeUtils.ConvertFromStringWithSplit( data, "," );
        }

        // This method parse from dumbass timepsan typed into the file to ts object
        public static TimeSpan GetTimeSpan(string data) {
            TimeSpan ts = new TimeSpan(0);
            if (string.IsNullOrEmpty(data))
                return ts;
            // Any parse failure is swallowed and leaves a zero span, the same as empty input.
            try {
                ts = TimeSpan.Parse(data);
            } catch (Exception) {
            }
            return ts;
        }

            private void OnEnable()
        {
	 		for (int i = 0; i < data.Count; i++ ) {
                data[i].startDate = GetDateTime( data[i].startDateStr);
                data[i].endDate = GetDateTime(data[i].endDateStr);
                data[i].resetPeriod = GetTimeSpan(data[i].resetPeriodStr);
                data[i].showPeriod = GetTimeSpan(data[i].showPeriodStr);
            }
        }
    }
	
	internal class Logger : LoggerSingleton<Logger>
	{
		public Logger() : base()
		{
			SetLoggerName("CVA");
		}
	}
}
