/*
 * Maps rows of the SQLite table Items, keyed by an auto-increment _id column, to objects.
 */
using System;

using Android.Util;
using SQLite;
using static Android.Provider.MediaStore;

namespace DemoApp
{
    [Table("Items")]
    public class Stock
    {
        [PrimaryKey, AutoIncrement, Column("_id")]
        public int Id { get; set; }

        [MaxLength(8)]
        public String Name { get; set; }
    }
}
