/*
 * Builds a history record stamped with the current local time and the current user id.
 */
using DraviNix.MasterData;
using System;

namespace DraviNix.BL
{
    public class DocumentHistoryBL
    {
        public static DocumentHistory New()
        {
            return new DocumentHistory { DateTime = DateTime.Now, UserId = ParameterBL.CurrentUserId };
        }
    }
}
