/*
 * Builds two-dimensional grids of rectangles. The rectangle is first split along its height into
 * rows with Column, and each row is then cut into cells with Row. The jagged result is copied into
 * a rectangular array indexed [row, column]. All overloads lead to the four-argument version,
 * which does the work.
 */
using System.Linq;
using UnityEngine;

namespace RectEx
{
    /**
     * Example:
     * var grid = new Rect(100, 100, 200, 200).Grid(5, 5);
     * GUI.Box(grid[0, 0], "1");
     * GUI.Box(grid[2, 2], "center");
     * GUI.Box(grid[4, 4], "5");
     **/
    public static class GridExtensions
    {
        /// <summary>
        /// Default gap in pixels between rows and between columns.
        /// </summary>
        private const float SPACE = 2f;

        /// <summary>
        /// Makes grid inside specified rectangle
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="rows"></param>
        /// <param name="columns"></param>
        /// <param name="space">Space in pixels between rows and columns</param>
        /// <returns>grid[row, column]</returns>
        public static Rect[,] Grid(this Rect rect, int rows, int columns, float space = SPACE)
        {
            return rect.Grid(rows, columns, space, space);
        }

        /// <summary>
        /// Makes grid inside specified rectangle
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="rows"></param>
        /// <param name="columns"></param>
        /// <param name="spaceBetweenRows">Space in pixels between rows</param>
        /// <param name="spaceBetweenColumns">Space in pixels between columns</param>
        /// <returns>grid[row, column]</returns>
        public static Rect[,] Grid(this Rect rect, int rows, int columns, float spaceBetweenRows, float spaceBetweenColumns)
        {
            // spaceBetweenRows goes between the rows from Column, and spaceBetweenColumns between
            // the cells of each row.
            var splittedRows = rect.Column(rows, spaceBetweenRows)
               .Select(x => x.Row(columns, spaceBetweenColumns)).ToArray();

            var grid = new Rect[rows, columns];
            // The copy relies on Column returning rows pieces and Row returning columns pieces;
            // fewer would throw IndexOutOfRangeException.
            for (var row = 0; row < rows; row++)
                for (var column = 0; column < columns; column++)
                    grid[row, column] = splittedRows[row][column];
            return grid;
        }

        /// <summary>
        /// Makes square grid inside specified rectangle
        /// </summary>
        /// <param name="rect"></param>
        /// <param name="size"></param>
        /// <param name="space"></param>
        /// <returns>grid[x, y]</returns>
        public static Rect[,] Grid(this Rect rect, int size, float space = SPACE)
        {
            // The result is indexed [row, column], like the other overloads, with size rows and
            // size columns.
            return rect.Grid(size, size, space, space);
        }
    }
}
