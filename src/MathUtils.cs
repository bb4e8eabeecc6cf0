using System;


namespace SuperMesh
{
    public static class MathUtils
    {
        /// <summary>
        /// Maps a matrix index to {ring, position}, where ring 0 is the border. Positions run along
        /// V = ring with rising U, up the last column, back along the opposite row, then down the
        /// first column. In a 4 x 4 grid the outer ring is 0-3, 4-5, 6-9, 10-11.
        /// </summary>
        public static int[] MatrixToLoopTransform(int UCount, int VCount,  int[] UV)
        {
            int LoopCount = FindLoopCount(UCount, VCount);
            // Mirroring both indices into the lower half makes the smaller one the distance to the
            // nearest border, which is the ring.
            int[] UVaxis = MakeSymmetric(FindMiddle(UCount), FindMiddle(VCount), UV, (UCount % 2 != 0), (VCount % 2 != 0));

            int Ui = UV[0];
            int Vi = UV[1];
            int axisU = UVaxis[0];
            int axisV = UVaxis[1];
            int LoopIndex = Math.Min(axisU, axisV);
            int ItemIndex = 0;

            if(axisV == LoopIndex && Vi == LoopIndex)
            {
                ItemIndex = Ui - LoopIndex;
            }
            else if(axisV == LoopIndex && Vi != LoopIndex)
            {
                ItemIndex = (UCount - 2 * LoopIndex) + (UCount - LoopIndex - Ui) + (VCount - 2 - 2 * LoopIndex) - 1;
            }
            else if(axisV != LoopIndex && Ui == UCount - 1 - LoopIndex)
            {
                ItemIndex = (UCount - 2 * LoopIndex) + (Vi - LoopIndex) - 1;
            }
            else if(axisV != LoopIndex && Ui == axisU)
            {
                ItemIndex = 2 * (UCount - 2 * LoopIndex) + (VCount - 2 - 2 * LoopIndex) + (VCount - LoopIndex - Vi) - 2;
            }

            return new int[] { LoopIndex, ItemIndex };
        }
        /// <summary>
        /// Inverse of MatrixToLoopTransform. ItemCount is the whole matrix count, so VCount =
        /// ItemCount / UCount. In a 4 x 4 grid, ring 0 item 10 gives {0, 2}.
        /// </summary>
        public static int[] LoopToMatrixTransform(int LoopCount, int ItemCount, int UCount, int[] Li)
        {
            //The V count of the matrix the loops come from
            int VCount = ItemCount / UCount;

            //Setting final indeces container
            int LoopIndex = Li[0];
            int ItemIndex = Li[1];
            int newU = 0;
            int newV = 0;

            //RIGHT edge phase (includes the 'hidden right corner')
            if (ItemIndex < (UCount - 2 * LoopIndex))
            {
                newU = ItemIndex + LoopIndex;
                newV = LoopIndex;
            }
            //TOP edge phase
            if (ItemIndex >= (UCount - 2 * LoopIndex) && ItemIndex < ((UCount - 2 * LoopIndex) + (VCount - 2 - 2 * LoopIndex)))
            {
                newU = UCount - 1 - LoopIndex;
                newV = ItemIndex - (UCount - 3 * LoopIndex) + 1;

            }
            //LEFT edge phase (includes the 'hidden left corner')
            if (ItemIndex >= ((UCount - 2 * LoopIndex) + (VCount - 2 - 2 * LoopIndex)) && ItemIndex < (2 * (UCount - 2 * LoopIndex) + (VCount - 2 - 2 * LoopIndex)))
            {
                newU = ((UCount-2*LoopIndex)+ (UCount-LoopIndex) + (VCount - 2 - 2 * LoopIndex)) -1-ItemIndex;
                newV = VCount - 1 - LoopIndex; 
            }
            //BOTOM edge phase
            if (ItemIndex >= (2 * (UCount - 2 * LoopIndex) + (VCount - 2 - 2 * LoopIndex)))
            {
                newU = LoopIndex;
                newV = 2*(UCount-2*LoopIndex) + (VCount - 2 - 2 * LoopIndex) + (VCount - LoopIndex-ItemIndex) - 2;
            }
            
            return new int[] { newU, newV };
        }

        public static int FindLoopCount(int UCount, int VCount)
        {
            int Loops = 0;
            //If the count = odd, its middle = (count-0.5)/2, else its middle = count/2
            if (Math.Min(UCount, VCount) % 2 != 0) 
                Loops = (int)Math.Floor((decimal)Math.Min(UCount, VCount) / 2);
            else
                Loops = Math.Min(UCount, VCount) / 2;

            return Loops;
        }

        /// <summary>
        /// Count / 2 rounded down: 5 gives the centre index 2, and 6 gives 3, the first index of
        /// the upper half.
        /// </summary>
        public static int FindMiddle(int Count)
        {
            int middle = 0;
            //If the count = odd, its middle = (count-0.5)/2, else its middle = count/2
            if (Count % 2 != 0)
                middle = (int)Math.Floor((decimal)Count / 2);
            else
                middle = Count / 2;

            return middle;
        }

        /// <summary>
        /// Example: LoopCount 3 and ItemCount 30 give UCount 6 and VCount 5. With an even
        /// ItemCount, LoopCount must be at least 1, or UCount is 0.
        /// </summary>
        public static int[] FindUVCount(int LoopCount, int ItemCount)
        {
            int UCount = 0;
            int VCount = 0;
            //According to the Loop's index, find the spatial Item count of the Loop on the U axis.
            if (ItemCount % 2 != 0) //If the spatial Item Count is odd... UCount = (2*LoopIndex+1) + ((2*LoopIndex+1)+2) + (2*LoopIndex+1) + (2*LoopIndex+1)
                UCount = ((LoopCount - 1) * 2) + 1;
            else//If the spatial Item Count is even... UCount = (2*LoopIndex+2) + ((2*LoopIndex+2)+2) + (2*LoopIndex+2) + (2*LoopIndex+2)
                UCount = ((LoopCount - 1) * 2) + 2;

            //According to the Loop class, find the Items count of the Loop on the V axis.
            VCount = ItemCount / UCount;

            return new int[] { UCount, VCount };
        }
        /// <summary>
        /// Mirrors an index past the middle back into the lower half, and Abs turns the negative
        /// offset into the mirror. With count 6 and middle 3, indices 3, 4, 5 map to 2, 1, 0. With
        /// count 5 and middle 2, indices 3, 4 map to 1, 0.
        /// </summary>
        public static int[] MakeSymmetric(int Uaxis, int Vaxis, int[] UV, bool Is_U_Odd, bool Is_V_Odd)
        {
            int[] adjustedUV = new int[] { UV[0], UV[1]};

            // If the count = primary, the Middle point is at the index before the axis
            // Else the count = odd, so the Middle point is at the axis
            if (Is_U_Odd)
            {
                //If the userInput is at the right
                if (adjustedUV[0] > Uaxis)
                    adjustedUV[0] = Math.Abs(adjustedUV[0] - (Uaxis * 2));
            }
            else
            {
                if (adjustedUV[0] >= Uaxis)
                    adjustedUV[0] = Math.Abs(adjustedUV[0] - ((Uaxis * 2) - 1));
            }

            if (Is_V_Odd)
            {
                //If the userInput is at the Top
                if (adjustedUV[1] > Vaxis)
                    adjustedUV[1] = Math.Abs(adjustedUV[1] - (Vaxis * 2));
            }
            else
            {
                if (adjustedUV[1] >= Vaxis)
                    adjustedUV[1] = Math.Abs(adjustedUV[1] - ((Vaxis * 2) - 1));
            }
            return adjustedUV;
        }
            
    }

}
