using System;
using System.Collections.Generic;

/// <summary>
/// Makes deals that can be won: shuffles a pack, lays it out the way Rules.delayDealAllCards deals
/// it and keeps the first layout that a Klondike solver plays to the end.
/// </summary>
public class AlphaGo
{
    // Positions searched per shuffle, so that one try stays quick; a shuffle that needs more is
    // given up and the next one is tried.
    const int NODE_LIMIT = 10000;

    static AlphaGo alphaGo;

    /// <summary>
    /// Set by DialyManager while a daily deal is made: the shuffles then come from a seed made of
    /// this id, so that a date always gives the same deal, and are solved with 3-card draw as
    /// Rules.createDaily makes daily deals.
    /// </summary>
    public string dailyId;

    Random random = new Random();
    bool draw3;

    // The position. A card is suit * 13 + value - 1. Columns hold their cards from the bottom up,
    // the first hidden[i] face down. Stock and waste are one list in drawing order: the waste is
    // talon[0 .. waste), its top talon[waste - 1], the stock the rest with talon[waste] on top.
    int[][] cols = new int[7][];
    int[] colLen = new int[7];
    int[] hidden = new int[7];
    int[] talon = new int[24];
    int talonLen;
    int waste;
    int[] found = new int[4];

    HashSet<ulong> seen = new HashSet<ulong>();
    List<int> moves = new List<int>();
    bool[] reach = new bool[25];
    int nodes;

    // Move kinds, packed as kind | from << 4 | to << 12 | count << 16; from is a column or a talon
    // index, count the cards of a column move.
    const int COL_FOUND = 0, COL_COL = 1, TALON_FOUND = 2, TALON_COL = 3;

    public static AlphaGo instance()
    {
        if (alphaGo == null)
        {
            alphaGo = new AlphaGo();
        }
        return alphaGo;
    }

    AlphaGo()
    {
        for (int i = 0; i < 7; ++i)
        {
            cols[i] = new int[20];
        }
    }

    /// <summary>
    /// The card data of a deal that can be won with the current draw setting (Klondike deals one
    /// pack, and every caller passes decks = 1). Up to tries shuffles are solved; when none of
    /// them is won within the search limit, the last shuffle is returned as it is.
    /// </summary>
    public Deck.CardData[] getWinningSolitaire(int decks, int tries)
    {
        draw3 = dailyId != null || LocalDB.solitaireDeal3;
        Random rand = random;
        if (dailyId != null)
        {
            // A hash of our own, as string.GetHashCode changes from run to run.
            int seed = 17;
            foreach (char ch in dailyId)
            {
                seed = unchecked(seed * 31 + ch);
            }
            rand = new Random(seed);
        }

        int[] pack = new int[52];
        for (int t = 0; t < tries; ++t)
        {
            for (int i = 0; i < 52; ++i)
            {
                pack[i] = i;
            }
            for (int i = 51; i > 0; --i)
            {
                int r = rand.Next(i + 1);
                int c = pack[r];
                pack[r] = pack[i];
                pack[i] = c;
            }

            if (solvable(pack) || t == tries - 1)
            {
                break;
            }
        }

        Deck.CardData[] data = new Deck.CardData[52];
        for (int i = 0; i < 52; ++i)
        {
            data[i] = new Deck.CardData(pack[i] % 13 + 1, pack[i] / 13);
        }
        return data;
    }

    bool solvable(int[] pack)
    {
        // The deck is popped from its end: row j deals one card to each column i >= j, the top
        // card of column i is face up over i hidden ones, and the 24 cards left go to the stock,
        // pack[0] on top.
        int k = 51;
        for (int i = 0; i < 7; ++i)
        {
            colLen[i] = 0;
            hidden[i] = i;
        }
        for (int j = 0; j < 7; ++j)
        {
            for (int i = j; i < 7; ++i)
            {
                cols[i][colLen[i]++] = pack[k--];
            }
        }
        talonLen = k + 1;
        for (int i = 0; i < talonLen; ++i)
        {
            talon[i] = pack[i];
        }
        waste = 0;
        for (int i = 0; i < 4; ++i)
        {
            found[i] = 0;
        }

        seen.Clear();
        moves.Clear();
        nodes = 0;
        return solve();
    }

    bool solve()
    {
        if (++nodes > NODE_LIMIT)
        {
            return false;
        }

        // Cards that no other card can need any more go up at once; they are taken back on the
        // way out.
        int baseMove = moves.Count;
        bool played = true;
        while (played)
        {
            played = false;
            for (int i = 0; i < 7 && !played; ++i)
            {
                if (colLen[i] > hidden[i] && safe(cols[i][colLen[i] - 1]))
                {
                    played = push(COL_FOUND | i << 4);
                }
            }
            for (int q = draw3 ? waste - 1 : 0; q >= 0 && q < talonLen && !played; ++q)
            {
                if (safe(talon[q]))
                {
                    played = push(TALON_FOUND | q << 4);
                }
                if (draw3)
                {
                    break;
                }
            }
        }

        bool won = true;
        for (int i = 0; i < 7; ++i)
        {
            if (hidden[i] > 0)
            {
                won = false;
            }
        }
        // With every card face up the columns are runs and the game is won: the lowest card left
        // is always on top of a column, or (1-card draw, unlimited redeals) reachable in the stock.
        if (won && (talonLen == 0 || !draw3))
        {
            return true;
        }

        if (seen.Add(hash()))
        {
            int first = moves.Count;
            addMoves();
            int last = moves.Count;
            for (int m = first; m < last; ++m)
            {
                int move = moves[m];
                int undo = apply(move);
                if (solve())
                {
                    return true;
                }
                takeBack(move, undo);
            }
            moves.RemoveRange(first, last - first);
        }

        for (int m = moves.Count - 1; m >= baseMove; --m)
        {
            takeBack(moves[m] & 0xFFFF, moves[m] >> 16);
        }
        moves.RemoveRange(baseMove, moves.Count - baseMove);
        return false;
    }

    // Plays an automatic move and keeps it with its undo data for solve to take back.
    bool push(int move)
    {
        moves.Add(move | apply(move) << 16);
        return true;
    }

    bool safe(int card)
    {
        int suit = card / 13;
        int value = card % 13 + 1;
        if (found[suit] != value - 1)
        {
            return false;
        }
        // Only the two suits of the other colour build on it; once their next lower cards are up
        // it is not needed in the columns.
        return value <= 2 || (found[(suit + 1) % 4] >= value - 1 && found[(suit + 3) % 4] >= value - 1);
    }

    bool fits(int card, int col)
    {
        if (colLen[col] == 0)
        {
            return card % 13 == 12;
        }
        int top = cols[col][colLen[col] - 1];
        return top % 13 == card % 13 + 1 && (top / 13 + card / 13) % 2 == 1;
    }

    void addMoves()
    {
        // Column tops to the foundations.
        for (int i = 0; i < 7; ++i)
        {
            if (colLen[i] > hidden[i])
            {
                int c = cols[i][colLen[i] - 1];
                if (found[c / 13] == c % 13)
                {
                    moves.Add(COL_FOUND | i << 4);
                }
            }
        }

        // Whole face-up runs to another column when that turns a card or empties the column; an
        // empty column is only tried once, and a King already at the bottom stays.
        for (int i = 0; i < 7; ++i)
        {
            int b = hidden[i];
            if (colLen[i] == b || (b == 0 && cols[i][0] % 13 == 12))
            {
                continue;
            }
            bool emptyTried = false;
            for (int j = 0; j < 7; ++j)
            {
                if (j != i && fits(cols[i][b], j) && !(colLen[j] == 0 && emptyTried))
                {
                    emptyTried |= colLen[j] == 0;
                    moves.Add(COL_COL | i << 4 | j << 12 | (colLen[i] - b) << 16);
                }
            }
        }

        // Cards that the stock can bring to the top of the waste, to a foundation or a column:
        // with 1-card draw any of them, with 3-card draw the current top, every third card on
        // from there, and every third card after turning the waste back.
        if (draw3)
        {
            Array.Clear(reach, 0, reach.Length);
            reach[waste] = true;
            for (int p = waste; p < talonLen; )
            {
                p = Math.Min(p + 3, talonLen);
                reach[p] = true;
            }
            for (int p = 0; p < talonLen; )
            {
                p = Math.Min(p + 3, talonLen);
                reach[p] = true;
            }
        }
        for (int p = 1; p <= talonLen; ++p)
        {
            if (!draw3 || reach[p])
            {
                int c = talon[p - 1];
                if (found[c / 13] == c % 13)
                {
                    moves.Add(TALON_FOUND | (p - 1) << 4);
                }
                for (int j = 0; j < 7; ++j)
                {
                    if (fits(c, j))
                    {
                        moves.Add(TALON_COL | (p - 1) << 4 | j << 12);
                        if (colLen[j] == 0)
                        {
                            break;
                        }
                    }
                }
            }
        }

        // Part of a run to another column when the card it uncovers can go up.
        for (int i = 0; i < 7; ++i)
        {
            for (int b = hidden[i] + 1; b < colLen[i]; ++b)
            {
                int under = cols[i][b - 1];
                if (found[under / 13] != under % 13)
                {
                    continue;
                }
                for (int j = 0; j < 7; ++j)
                {
                    if (j != i && colLen[j] > 0 && fits(cols[i][b], j))
                    {
                        moves.Add(COL_COL | i << 4 | j << 12 | (colLen[i] - b) << 16);
                    }
                }
            }
        }
    }

    // Plays a move and returns what takeBack needs: the card moved, whether a card was turned,
    // and the old waste count.
    int apply(int move)
    {
        int from = move >> 4 & 0xFF;
        int to = move >> 12 & 0xF;
        int c;
        switch (move & 0xF)
        {
            case COL_FOUND:
                c = cols[from][--colLen[from]];
                found[c / 13]++;
                return c | turn(from) << 6;
            case COL_COL:
                int count = move >> 16;
                Array.Copy(cols[from], colLen[from] - count, cols[to], colLen[to], count);
                colLen[from] -= count;
                colLen[to] += count;
                return turn(from) << 6;
            default:
                c = talon[from];
                Array.Copy(talon, from + 1, talon, from, talonLen - from - 1);
                talonLen--;
                if ((move & 0xF) == TALON_FOUND)
                {
                    found[c / 13]++;
                }
                else
                {
                    cols[to][colLen[to]++] = c;
                }
                int old = waste;
                waste = from;
                return c | old << 7;
        }
    }

    int turn(int col)
    {
        if (colLen[col] > 0 && colLen[col] == hidden[col])
        {
            hidden[col]--;
            return 1;
        }
        return 0;
    }

    void takeBack(int move, int undo)
    {
        int from = move >> 4 & 0xFF;
        int to = move >> 12 & 0xF;
        int c = undo & 0x3F;
        switch (move & 0xF)
        {
            case COL_FOUND:
                hidden[from] += undo >> 6;
                found[c / 13]--;
                cols[from][colLen[from]++] = c;
                break;
            case COL_COL:
                hidden[from] += undo >> 6;
                int count = move >> 16;
                colLen[to] -= count;
                Array.Copy(cols[to], colLen[to], cols[from], colLen[from], count);
                colLen[from] += count;
                break;
            default:
                if ((move & 0xF) == TALON_FOUND)
                {
                    found[c / 13]--;
                }
                else
                {
                    colLen[to]--;
                }
                Array.Copy(talon, from, talon, from + 1, talonLen - from);
                talon[from] = c;
                talonLen++;
                waste = undo >> 7;
                break;
        }
    }

    ulong hash()
    {
        ulong h = 0;
        for (int i = 0; i < 7; ++i)
        {
            // Columns are added up, so the same columns in another order are the same position.
            ulong c = (ulong)hidden[i] + 1;
            for (int k = 0; k < colLen[i]; ++k)
            {
                c = c * 0x100000001B3UL + (ulong)cols[i][k] + 1;
            }
            h += mix(c);
        }
        // With 1-card draw any stock card can be reached, so where the waste ends does not matter.
        ulong t = draw3 ? (ulong)waste + 1 : 0;
        for (int k = 0; k < talonLen; ++k)
        {
            t = t * 0x100000001B3UL + (ulong)talon[k] + 1;
        }
        return h ^ mix(t + 0x9E3779B97F4A7C15UL);
    }

    static ulong mix(ulong z)
    {
        z = (z ^ (z >> 30)) * 0xBF58476D1CE4E5B9UL;
        z = (z ^ (z >> 27)) * 0x94D049BB133111EBUL;
        return z ^ (z >> 31);
    }
}
