/*
 * Tools.Audit marks entity classes whose changes the context records.
 */
using System;

namespace DraviNix.MasterData
{
    public class Tools
    {
        public class Audit : Attribute
        {

        }
    }
}
