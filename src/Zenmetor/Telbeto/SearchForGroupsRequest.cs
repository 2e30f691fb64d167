/*
 * Asks for a page of groups of one type matched against a search string. The nested SearchType
 * enum chooses between a prefix match and a substring match; two constructors differ only in
 * passthrough.
 */
using System;

namespace zenmetor.Telbeto
{
	public class SearchForGroupsRequest : AbstractGluonMessage
	{
		/// <summary>
		/// ToString prints the member name, such as CONTAINS, rather than its number.
		/// </summary>
		public enum SearchType
		{
			STARTS_WITH,
			CONTAINS,
		}
		/// <summary>
		/// Arguments go pageSize then pageIndex, both ints, so swapping the two still compiles
		/// without complaint.
		/// </summary>
		public SearchForGroupsRequest (
		SearchType searchType, 
		string searchString, 
		string groupType, 
		int pageSize, 
		int pageIndex)
		{
			this.searchType = searchType;
			this.searchString = searchString;
			this.groupType = groupType;
			this.pageSize = pageSize;
			this.pageIndex = pageIndex;
			this.passthrough = null;
		}
		public SearchForGroupsRequest (
		SearchType searchType, 
		string searchString, 
		string groupType, 
		int pageSize, 
		int pageIndex, 
		string passthrough)
		{
			this.searchType = searchType;
			this.searchString = searchString;
			this.groupType = groupType;
			this.pageSize = pageSize;
			this.pageIndex = pageIndex;
			this.passthrough = passthrough;
		}
		public SearchType searchType {
			get ;
			set ;
		}		
		
		public string searchString {
			get ;
			set ;
		}		
		
		public string groupType {
			get ;
			set ;
		}		
		
		public int pageSize {
			get ;
			set ;
		}		
		
		public int pageIndex {
			get ;
			set ;
		}		
		
		public override string ToString() 
		{
			String s = "SearchForGroupsRequest: " +
			"\n  searchType: " + searchType +
			"\n  searchString: " + searchString +
			"\n  groupType: " + groupType +
			"\n  pageSize: " + pageSize +
			"\n  pageIndex: " + pageIndex +
			"\n  passthrough: " + passthrough;
			
			return s;
		}
		
	}
}
