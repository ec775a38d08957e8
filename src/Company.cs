/*
 * LINQ to SQL mapping of the company table: each Company object holds a row's id and seats
 * columns, and both are read as strings.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace DravoTia
{
    [global::System.Data.Linq.Mapping.TableAttribute(Name="company")]
    class Company
    {
        [global::System.Data.Linq.Mapping.ColumnAttribute(Name = "id")]
        public string Id
        {
            get;
            set;
        }

        [global::System.Data.Linq.Mapping.ColumnAttribute(Name = "seats")]
        public string Seats
        {
            get;
            set;
        }

    }
}
