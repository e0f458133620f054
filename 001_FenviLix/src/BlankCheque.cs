/*
 * Holds seven string codes, named as they stand, plus a LastUpdated time stamp. There is no logic.
 */
using System;
namespace FenviLix
{
	public class BlankCheque
	{
		public String KUNNR
		{
			get;
			set;
		}
		public String TERRITORY_ID
		{
			get;
			set;
		}
		public String BANKB
		{
			get;
			set;
		}
		public String HKTID
		{
			get;
			set;
		}
		public String INSNR
		{
			get;
			set;
		}
		public String KDGRP
		{
			get;
			set;
		}
		public String VTWEG
		{
			get;
			set;
		}
        public DateTime LastUpdated { get; set; }
	}
}
