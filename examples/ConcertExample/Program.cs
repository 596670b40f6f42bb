// A small production plan: how many of each product to make so that the
// profit is largest while the resources last. Quantities are whole numbers.
// The model is written to the LP file named by the argument (production.lp
// beside the program by default).
using System;
using System.IO;
using ILOG.Concert;
using ILOG.SELVATO;

public class ConcertExample
{
    public static void Main(string[] args)
    {
        string[] products = { "Tables", "Chairs", "Desks" };
        double[] profit = { 70, 30, 90 };
        string[] resources = { "Wood", "Labour", "Machine" };
        double[] capacity = { 240, 150, 80 };
        double[,] use = { { 8, 3, 10 },      // wood per table, chair, desk
                          { 4, 2, 6 },       // labour hours
                          { 2, 1, 3 } };     // machine hours

        using (Selvato selvato = new Selvato()) {
            selvato.SetOut(null);
            IIntVar[] make = selvato.IntVarArray(products.Length, 0, 100, products);
            for (int r = 0; r < resources.Length; r++) {
                ILinearNumExpr used = selvato.LinearNumExpr();
                for (int p = 0; p < products.Length; p++)
                    used.AddTerm(use[r, p], make[p]);
                selvato.AddLe(used, capacity[r], resources[r]);
            }
            selvato.AddMaximize(selvato.ScalProd(make, profit), "Profit");

            selvato.Solve();
            Console.WriteLine("Status:    " + selvato.GetStatus());
            Console.WriteLine("Objective: " + selvato.GetObjValue());
            for (int p = 0; p < products.Length; p++)
                Console.WriteLine("  " + products[p].PadRight(8) + Math.Round(selvato.GetValue(make[p])));
            string file = args.Length > 0 ? args[0]
                        : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "production.lp");
            selvato.ExportModel(file);
            Console.WriteLine("Model written to " + file);
        }
    }
}
