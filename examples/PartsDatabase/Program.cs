/*
 * Runs a console example of the parts database. A screen is built over PartsModel, whose catalogue
 * and used tables hold PartModel and UsedPartModel records. Rows are added and edited through cell
 * Value setters as a view would edit them. The screen is then saved to the zip archive named on
 * the command line, loaded back from it, and printed before and after.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using AutoDataGrid.Models.Tuple.SpecializedOverrides;
using AutoDataGrid.ViewModels;
using CommonConverters;
using DataBaseCore;
using MainDataBaseControl.ViewModels;

namespace PartsDatabase
{
    // A catalogue part.
    public class PartModel : BaseModelString
    {
        /// <summary>
        /// The default gives a new catalogue part a weight of zero in kg rather than null; Print
        /// reads its members.
        /// </summary>
        public BaseValueTypeUnit Weight { get; set; } = new BaseValueTypeUnit(0, (int)UnitType.Mass, "kg");

        public string Material { get; set; }
    }

    // A part used somewhere, referring to a catalogue part by name.
    public class UsedPartModel : UsedBaseModelString
    {
        public UsedPartModel() { }

        public UsedPartModel(UsedPartModel reference) : base(reference)
        {
            Weight = reference.Weight;
            Material = reference.Material;
            Count = reference.Count;
        }

        public BaseValueTypeUnit Weight { get; set; }

        public string Material { get; set; }

        public int Count { get; set; }

        /// <summary>
        /// Clone goes through the copy constructor, so Weight, Material and Count are copied along
        /// with what the base constructor copies.
        /// </summary>
        public override UsedBaseModel Clone() => new UsedPartModel(this);
    }

    public class PartsModel : ManagementModel
    {
        public override void SetDataTables()
        {
            // Each table list starts empty and is paired with the record type it holds.
            BaseObjectTables.Add(new List<BaseModel>(), typeof(PartModel));
            UsedObjectTables.Add(new List<UsedBaseModel>(), typeof(UsedPartModel));
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            // Exactly one argument, the archive path, is accepted; anything else prints usage and
            // exits with 1.
            if (args.Length != 1)
            {
                Console.WriteLine("Usage: dotnet run --project examples/PartsDatabase -- <archive.zip>");
                return 1;
            }

            var screen = new MainDatabaseViewModelVariants(new PartsModel());

            // Two catalogue parts given the same name, then edited as a screen would.
            var parts = ((TablesCollectionViewModelVariants)screen.BaseTables).AddTable();
            var bolt = parts.AddRow();
            bolt.Parameters["Name"].Value = "Bolt";
            var nut = parts.AddRow();
            // Setting Value writes the record and then hands the row to the grid's
            // ModelUpdateInner, so the line below prints what the cell holds after that hook,
            // which may differ from Bolt.
            nut.Parameters["Name"].Value = "Bolt";
            Console.WriteLine("The second part named Bolt became: " + nut.Parameters["Name"].Value);
            bolt.Parameters["Weight"].Value = new BaseValueTypeUnit(0, (int)UnitType.Mass, "g") { DisplayValue = 25 };
            bolt.Parameters["Material"].Value = "steel";
            nut.Parameters["Name"].Value = "Nut";
            nut.Parameters["Weight"].Value = new BaseValueTypeUnit(0, (int)UnitType.Mass, "g") { DisplayValue = 8 };
            nut.Parameters["Material"].Value = "brass";

            // A used part that refers to the nut.
            var used = ((TablesCollectionViewModelVariants)screen.UsedTables).AddTable();
            var fitted = used.AddRow();
            // The cell value carries the offered names in Item2. The new value keeps that list and
            // picks Nut from it.
            var names = (ValueVariants<string>)fitted.Parameters["UsedName"].Value;
            fitted.Parameters["UsedName"].Value = new ValueVariantsString("Nut", names.Item2);
            fitted.Parameters["Count"].Value = 4;

            Console.WriteLine("Before saving:");
            Print(screen);

            // Disposing the archive writes the zip's central directory, so both using blocks must
            // end before Load opens the file.
            using (var stream = new FileStream(args[0], FileMode.Create))
            using (var archive = new ZipArchive(stream, ZipArchiveMode.Create))
            {
                screen.BaseTables.Save(archive, false);
                screen.UsedTables.Save(archive, true);
            }
            // This reloads from the file just written, so the second printout can be compared with
            // the first.
            screen.Load(args[0], true, true);

            Console.WriteLine("After loading " + args[0] + ":");
            Print(screen);
            return 0;
        }

        private static void Print(MainDatabaseViewModel screen)
        {
            foreach (var grid in screen.BaseTables.AllGrids)
            {
                Console.WriteLine("  Catalogue table " + grid.Name);
                foreach (var row in grid.Items)
                {
                    // Catalogue rows hold PartModel records and used rows hold UsedPartModel
                    // records, so these casts match what PartsModel registers.
                    var part = (PartModel)row.Model;
                    Console.WriteLine("    " + part.Name + ": " + Weight(part.Weight) + ", " + part.Material);
                }
            }
            foreach (var grid in screen.UsedTables.AllGrids)
            {
                Console.WriteLine("  Used table " + grid.Name);
                foreach (var row in grid.Items)
                {
                    var part = (UsedPartModel)row.Model;
                    Console.WriteLine("    " + part.Count + " x " + part.Name + ": " + Weight(part.Weight) + ", " + part.Material
                        + " (choices: " + string.Join(", ", part.UsedName.Item2) + ")");
                }
            }
        }

        private static string Weight(BaseValueTypeUnit weight)
        {
            double pounds = UnitConverter.ToSelectedUnit(weight.BaseValue, weight.UnitType, "lb");
            // Math.Round keeps four decimals, so 0.055116 prints as 0.0551.
            return weight.DisplayValue + " " + weight.Unit + " = " + Math.Round(pounds, 4) + " lb";
        }
    }
}
