/*
 * Loads a user's second-level authentication fields through the same user-details query the
 * forgot-password flow uses, against the WebAdmin connection string. With no row, the properties
 * keep their defaults: 0, 0 and null.
 */
using System;
using System.Data;

namespace FT.UserBL
{
    /// <summary>
    /// A user's second-level authentication: vendor, auth status and token.
    /// </summary>
    public class User
    {
        public int VendorId { get; private set; }
        public int AuthStatus { get; private set; }
        public string TokenId { get; private set; }

        public User(string strClientID, string strMemberID)
        {
            // strMemberID is passed in the group position of GetUserDetails.
            DataTable dtUser = FT.TradingBL.User.GetUserDetails(strClientID, strMemberID, "N", GenericConfigManager.WEBADMIN_CONN_STRING);
            if (dtUser.Rows.Count > 0)
            {
                // Convert.ToInt32 throws InvalidCastException if these columns are DBNull.
                VendorId = Convert.ToInt32(dtUser.Rows[0]["nVendorId"]);
                AuthStatus = Convert.ToInt32(dtUser.Rows[0]["nAuthStatus"]);
                TokenId = Convert.ToString(dtUser.Rows[0]["sTokenId"]);
            }
        }
    }
}
