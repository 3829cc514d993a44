using System.Collections.Generic;
using System.Linq;
using System.Xml;
using GameState;

namespace Gameplay.Maps
{
    /// <summary>
    /// A level file: &lt;level turns="6" music="bgm-camp"&gt; holding the grid as its text, one row a
    /// line, the top row first (grid y counts up from the bottom row, x from the left). # wall,
    /// . floor, E exit, T trap (kills whoever stops on it), F fence (stops whoever enters it),
    /// P the killer, V a victim, U D L R a cop looking up, down, left or right; actors stand on
    /// floor. turns, when given, is the number of turns before the SWAT team drops in.
    /// </summary>
    public class LevelFile
    {
        public class Spawn
        {
            public ActorType Type;
            public int X;
            public int Y;
            public IntVector2 Facing;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
        public int Turns { get; private set; }
        public string Music { get; private set; }
        public List<Spawn> Spawns { get; private set; }

        private char[,] _tiles;

        /// <summary>
        /// The tile at x, y: one of # . E T F; outside the grid is wall.
        /// </summary>
        public char this[int x, int y]
        {
            get { return x < 0 || y < 0 || x >= Width || y >= Height ? '#' : _tiles[x, y]; }
        }

        public static LevelFile Parse(string text)
        {
            var document = new XmlDocument();
            document.LoadXml(text);
            var root = document.DocumentElement;
            var rows = root.InnerText.Split('\n').Select(r => r.Trim()).Where(r => r.Length > 0).ToArray();

            var file = new LevelFile
            {
                Width = rows.Max(r => r.Length),
                Height = rows.Length,
                Turns = root.HasAttribute("turns") ? int.Parse(root.GetAttribute("turns")) : 0,
                Music = root.GetAttribute("music"),
                Spawns = new List<Spawn>()
            };
            file._tiles = new char[file.Width, file.Height];
            for (int y = 0; y < file.Height; y++)
            {
                string row = rows[file.Height - 1 - y];
                for (int x = 0; x < file.Width; x++)
                {
                    char c = x < row.Length ? row[x] : '#';
                    file._tiles[x, y] = "#.ETF".IndexOf(c) >= 0 ? c : '.';
                    int cop = "UDLR".IndexOf(c);
                    if (c == 'P' || c == 'V' || cop >= 0)
                    {
                        file.Spawns.Add(new Spawn
                        {
                            Type = c == 'P' ? ActorType.Player : c == 'V' ? ActorType.Victim1 : ActorType.SwatCop,
                            X = x,
                            Y = y,
                            Facing = cop >= 0 ? new[] { new IntVector2(0, 1), new IntVector2(0, -1), new IntVector2(-1, 0), new IntVector2(1, 0) }[cop] : new IntVector2(0, -1)
                        });
                    }
                }
            }
            return file;
        }
    }
}
