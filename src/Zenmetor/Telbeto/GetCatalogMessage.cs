using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gets the speficied catalog.
/// </summary>
namespace zenmetor.Telbeto 
{
    /// <summary>
    /// Fetches one page of a catalog, with variants and sorting.
    /// </summary>
    public class GetCatalogMessage: GluonMessage<GetCatalogRequest, GetCatalogResponse>
    {
        public delegate void OnResponse(GetCatalogMessage getCatalogMessage);
        /// <summary>
        /// Delegate to handle a getCatalogMessage response
        /// </summary>
        public OnResponse onResponse;
        
        /// <summary>
        /// Constructor that accepts an already initialized request object
        /// </summary>
        /// <param name="req">GetCatalogRequest request object</param>
        
        public GetCatalogMessage(string baseCatalogName, List<string> variantCatalogNames, List<CatalogSort> sorting, int pageIndex, int productsPerPage) : this(new GetCatalogRequest(baseCatalogName, variantCatalogNames, sorting, pageIndex, productsPerPage)) {}
        
        /// <summary>
        /// This constructor leaves the required fields unset.
        /// </summary>
        public GetCatalogMessage() : this(new GetCatalogRequest()) {}
        
        public GetCatalogMessage(GetCatalogRequest req) : base(req)   
        {
        }
        
        /// <summary>
        /// Sends the message to the server
        /// </summary>
        /// <param name="deleg">Delegate that will be invoked upon the response</param>
        
        public void Send(OnResponse deleg)
        {
            // Set before Send, so a quick completion still finds the delegate.
            onResponse = deleg;
            Send();
        }
        public void Send(OnResponse deleg, float timeout)
        {
            onResponse = deleg;
            Send(timeout);
        }
   

        protected override void CompleteRequest()
        {
            base.CompleteRequest();
            
            if (onResponse != null)
                onResponse(this);
        }
        
        /// <summary>
        /// Name, variant list and sort list are required, though the lists may be empty; page index
        /// and page size are not range-checked.
        /// </summary>
        protected override bool ValidateRequest()
        {
            
            if (request.baseCatalogName == null) return false;
            
            if (request.variantCatalogNames == null) return false;
            
            if (request.sorting == null) return false;
            
            return true;    
        }
    }
}
