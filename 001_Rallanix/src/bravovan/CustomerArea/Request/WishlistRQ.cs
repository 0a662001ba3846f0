/*
 * Sends a wishlist. Body writes the session and CustomerId, then one prizes element for each entry
 * of the public prizes field. HandleResonde ignores the reply text and returns answer code 0.
 */
using Rallanix;
using bravovan.CustomerArea.Response;
using bravovan.Model;
using System;
using System.Collections.Generic;
using System.Security;

namespace bravovan.CustomerArea.Request
{
    public class WishlistRQ : CustomerAreaRQ<WishlistRP>
    {
        public long CustomerId { get; set; }
        /// <summary>
        /// Must be set before Body runs, because the foreach throws NullReferenceException on null.
        /// An empty list sends the request with no prizes elements.
        /// </summary>
        public List<Prize> prizes;

        public WishlistRQ() { }

        protected override string Body()
        {

            string body = $@"<soapenv:Envelope xmlns:soapenv='http://schemas.xmlsoap.org/soap/envelope/' xmlns:fid='{Settings.CUSTOMER_AREA_NS}'>
                            <soapenv:Header/>
                            <soapenv:Body>  
                                <fid:WishlistRequest>   
                                    <fid:session>{Session}</fid:session>    
                                    <fid:customerId>{CustomerId}</fid:customerId>";
            foreach (var item in prizes) 
            {
                // Id and CatalogId are written unescaped, while Code goes through Convert.ToString
                // before escaping.
                body += $@"<fid:prizes>        
                                        <fid:id>{item.Id}</fid:id>         
                                        <fid:code>{SecurityElement.Escape(Convert.ToString(item.Code))}</fid:code>          
                                        <fid:catalogId>{item.CatalogId}</fid:catalogId>           
                                    </fid:prizes>";
            }

            // The request, Body and Envelope close only here, after the loop, so every prizes
            // element stays inside WishlistRequest.
            body += @"</fid:WishlistRequest>             
                            </soapenv:Body>
                        </soapenv:Envelope>";
            return body;

        }

        /// <summary>
        /// Reached only once the success code was found; the reply carries nothing else.
        /// </summary>
        protected override WishlistRP HandleResonde(string responseString)
        {
            return new WishlistRP { AnswerCode = 0 };
        }
    }
}
