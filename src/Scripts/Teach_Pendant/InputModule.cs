/*
 * Turns the teach pendant's program text into two parallel lists: command codes in _COMMANDS and
 * integer arguments in _POINTS. FixedUpdate follows the START flag of TRAJECTORY_POINTS. On the
 * first step that sees the flag, it clears both lists and runs READ over the whole text, and Done
 * then keeps it from reading again until START drops, which clears the lists. READ walks the text
 * one character at a time, matching keywords against the text gathered since the last newline and
 * handing each following number to ADD_POINT. Circle commands parse their three points directly
 * through CaseCircle and DigitSize.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InputM : MonoBehaviour
{
    public InputField _Input;
    /// <summary>
    /// Command codes in program order: P, L, C, CR1, CR2, HO, HC, W, GSpeed, JSpeed, LSpeed, and E
    /// for End.
    /// </summary>
    public List<string> _COMMANDS = new List<string>();
    /// <summary>
    /// Every integer argument in reading order, with no marker of which command owns it; circle
    /// commands contribute up to three entries each.
    /// </summary>
    public List<int> _POINTS = new List<int>();
    /// <summary>
    /// Shows the input field when true and hides it otherwise, applied every physics step.
    /// </summary>
    public bool CommandWidow;
    public int Position;
    public int Lenght;

    /// <summary>
    /// Copied from TRAJECTORY_POINTS.START each step; when it is false, Done is reset and both
    /// lists are emptied.
    /// </summary>
    public bool Submit;
    /// <summary>
    /// Set by READ on End or on the last character; it stops FixedUpdate from parsing again while
    /// Submit stays true.
    /// </summary>
    public bool Done;

    /// <summary>
    /// Each of these flags means a keyword has been read and its number is still being collected;
    /// most of them block the next keyword until ADD_POINT clears them.
    /// </summary>
    bool FP;
    bool FL;
    bool FC1;
    bool W ;
    bool END;
    bool HO;
    bool HC;
    bool JS;
    bool LS;
    bool GS;
    public bool Error;
    /// <summary>
    /// Text gathered since the last newline or the last matched keyword; keywords match only when
    /// it equals them exactly, so a second command on the same line after a number does not match.
    /// </summary>
    string CurrentValue;
    /// <summary>
    /// Index of the keyword's last character, so number collection starts with the next character.
    /// </summary>
    int i_Value;
    int wInt;
    /// <summary>
    /// Each command keeps its own digit string and read position, passed by ref to ADD_POINT and
    /// reset to empty and zero once the number is stored.
    /// </summary>
    int pInt;
    int lInt;
    int hoInt;
    int hcInt;
    int c1Int;
    int jspeedInt;
    int lspeedInt;
    int gspeedInt;
    string wString;
    string pString;
    string lString;
    string hoString;
    string hcString;
    string c1String;
    string jspeedString;
    string lspeedString;
    string gspeedString;
    /// <summary>
    /// True on every step that does not parse, so exactly one space is appended when a submit is
    /// first parsed.
    /// </summary>
    bool Flag;

    void FixedUpdate()
    {
        Submit = GameObject.Find("Teach Pendant").GetComponent<TRAJECTORY_POINTS>().START;
        if (CommandWidow == false)
        {
            _Input.gameObject.SetActive(false);
        }
        else
        {
            _Input.gameObject.SetActive(true);
        }

        ///
        /// 2024/09/25 Es mejor calcular todo por un caracter y guardar cada caracter, asi no importa que,
        /// por cada caracter se trabajan los eventos y asi podemos detectar calquier comando por caracteres
        /// This its gonna load the program in the Exp. part of the program
        if (Submit == true && Done == false && Error == false)
        {
            _COMMANDS.Clear();
            _POINTS.Clear();
            END = false;

            // A space at the end closes the last number of the program
            if (Flag == true)
            {
                // The space lets the last number end at a separator even without a trailing
                // newline; it stays in the field, so each new submit cycle adds one more.
                _Input.text += " ";
            }
            Flag = false;

            READ();
        }
        else
        {
            Flag = true;

            if (Submit == false)
            {
                Done = false;
                _COMMANDS.Clear();
                _POINTS.Clear();
            }
        }
    }

    void READ()
    {
        string _input = _Input.text;

       
        Lenght = _input.Length;

        for (int i = 0; i < Lenght; i++)
        {
            // While Error is true each character is skipped, so no keyword is matched and Done is
            // never set.
            if (Error == false)
            {
                ///
                /// Read by letters, comamnds will be saved in line box
                if (_input[i] != '\n')
                {
                    CurrentValue += _input[i].ToString();
                }
                else
                {
                    // A newline drops whatever was gathered, so partial or unknown words never
                    // carry into the next line.
                    CurrentValue = "";
                }

                // For "Mov P12", a newline, then "End": at the P the gathered text equals "Mov P",
                // so P is added, FP is set and i_Value marks the P. The digits 1 and 2 are
                // collected through ADD_POINT, the newline stores 12, and "End" then adds E and
                // sets Done.
                if (CurrentValue == "Mov P" && FP == false && FL == false && FC1 == false && W == false && HO == false && HC == false && END == false)
                {
                    _COMMANDS.Add("P");
                    CurrentValue = "";
                    FP = true;
                    i_Value = i;
                }
                else
                {
                    if (CurrentValue == "Mvs P" && FP == false && FL == false && FC1 == false && W == false && HO == false && HC == false && END == false)
                    {
                        _COMMANDS.Add("L");
                        CurrentValue = "";
                        FL = true;
                        i_Value = i;
                    }
                    else
                    {
                        // Circle keywords set no pending flag; CaseCircle reads their points
                        // straight from the text, starting at the space at i.
                        if (CurrentValue == "Mvc " && FP == false && FL == false && FC1 == false && W == false && HO == false && HC == false && END == false)
                        {
                            _COMMANDS.Add("C");
                            CurrentValue = "";
                            CaseCircle(i);
                        }
                        else
                        {
                            if (CurrentValue == "Mvr " && FP == false && FL == false && FC1 == false && W == false && HO == false && HC == false && END == false)
                            {
                                _COMMANDS.Add("CR1");
                                CurrentValue = "";
                                CaseCircle(i);
                            }
                            else
                            {
                                if (CurrentValue == "Mvr2 " && FP == false && FL == false && FC1 == false && W == false && HO == false && HC == false && END == false)
                                {
                                    _COMMANDS.Add("CR2");
                                    CurrentValue = "";
                                    CaseCircle(i);
                                }
                                else
                                {
                                    if (CurrentValue == "HOpen " && FP == false && FL == false && FC1 == false && W == false && HO == false && HC == false && END == false)
                                    {
                                        _COMMANDS.Add("HO");
                                        CurrentValue = "";
                                        HO = true;
                                        i_Value = i;
                                    }
                                    else
                                    {
                                        if (CurrentValue == "HClose " && FP == false && FL == false && FC1 == false && W == false && HO == false && HC == false && END == false)
                                        {
                                            _COMMANDS.Add("HC");
                                            CurrentValue = "";
                                            HC = true;
                                            i_Value = i;
                                        }
                                        else
                                        {
                                            if (CurrentValue == "Dly " && FP == false && FL == false && FC1 == false && W == false && HO == false && HC == false && END == false)
                                            {
                                                _COMMANDS.Add("W");
                                                CurrentValue = "";
                                                W = true;
                                                i_Value = i;
                                            }
                                            else
                                            {
                                                if (CurrentValue == "Ovrd " && FP == false && FL == false && FC1 == false && W == false && HO == false && HC == false && END == false)
                                                {
                                                    _COMMANDS.Add("GSpeed");
                                                    CurrentValue = "";
                                                    GS = true;
                                                    i_Value = i;
                                                }
                                                else
                                                {
                                                    if (CurrentValue == "JOvrd " && FP == false && FL == false && FC1 == false && W == false && HO == false && HC == false && END == false)
                                                    {
                                                        _COMMANDS.Add("JSpeed");
                                                        CurrentValue = "";
                                                        JS = true;
                                                        i_Value = i;
                                                    }
                                                    else
                                                    {
                                                        if (CurrentValue == "Spd " && FP == false && FL == false && FC1 == false && W == false && HO == false && HC == false && END == false)
                                                        {
                                                            _COMMANDS.Add("LSpeed");
                                                            CurrentValue = "";
                                                            LS = true;
                                                            i_Value = i;
                                                        }
                                                        else
                                                        {
                                                            // End needs no trailing space; once it is matched,
                                                            // END blocks every later keyword, though pending
                                                            // numbers are still collected.
                                                            if (CurrentValue == "End" && FP == false && FL == false && FC1 == false && W == false && HO == false && HC == false && END == false)
                                                            {
                                                                _COMMANDS.Add("E");
                                                                CurrentValue = "";
                                                                END = true;
                                                                Done = true;
                                                            }
                                                        }

                                                    }

                                                }

                                            }

                                        }

                                    }

                                }

                            }

                        }
                    }
                }

                ///
                /// GET THE NUMBERS FORM THE TEXT ADDED
                if ((FP == true && i > i_Value))
                {
                    // The i > i_Value test keeps the keyword's own last character out of the
                    // number.
                    ADD_POINT(ref pString, ref pInt, ref FP, i);
                }

                if ((FL == true && i > i_Value))
                {
                    ADD_POINT(ref lString, ref lInt, ref FL, i);
                }

                if ((HO == true && i > i_Value))
                {
                    ADD_POINT(ref hoString, ref hoInt, ref HO, i);
                }

                if ((HC == true && i > i_Value))
                {
                    ADD_POINT(ref hcString, ref hcInt, ref HC, i);
                }

                if ((W == true && i > i_Value))
                {
                    ADD_POINT(ref wString, ref wInt, ref W, i);
                }

                if ((GS == true && i > i_Value))
                {
                    ADD_POINT(ref gspeedString, ref gspeedInt, ref GS, i);
                }

                if ((JS == true && i > i_Value))
                {
                    ADD_POINT(ref jspeedString, ref jspeedInt, ref JS, i);
                }

                if ((LS == true && i > i_Value))
                {
                    ADD_POINT(ref lspeedString, ref lspeedInt, ref LS, i);
                }

                ///
                /// FINISH READING THE LINES
                if (i == Lenght-1)
                {
                    // Reaching the last character also sets Done, so a program without End is
                    // still read only once.
                    Done = true;
                    CurrentValue = "";
                }
            }
        }
    }

    /// 
    /// ADD POINTS FUNCTION POINTS AND COMMANDS
    void ADD_POINT (ref string CurrentString, ref int Position, ref bool Case, int i)
    {
        string _input = _Input.text;

        // Digits are copied from CurrentValue at Position rather than from the text. This works
        // because CurrentValue was emptied at the keyword and gains one character per call; a
        // space or newline ends the number.
        if (_input[i] != ' ' && _input[i] != '\n' && CurrentValue.Length > 0)
        {
            CurrentString += CurrentValue[Position].ToString();
            Position++;
        }
        else
        {
            // int.Parse throws a FormatException if the gathered text is empty or not a whole
            // number, for example when two spaces follow the keyword.
            int IntString = int.Parse(CurrentString);
            _POINTS.Add(IntString);
            Case = false;
            Position = 0;
            CurrentString = "";
        }
    }

    //Function that takes the size of the number
    public int DigitSize(ref string CurrentString, int i)
    {

        string _input = _Input.text;

        int digit = 0;
        bool stop = false;
        int count = 0;
        CurrentString = "";

        // Reads at most three characters from i, stopping at a space or newline; for "12 P3" it
        // stores "12" and returns 2, and a longer number keeps only its first three digits.
        for (int j = 0; j < 3; j++)
        {
            if (stop == false && _input[i + j] != ' ' && _input[i + j] != '\n')
            {
                {
                    CurrentString += _input[i + j].ToString();
                    count ++;
                }
                }
            else
            {
                stop = true;
            }

            digit = count;

        }

        return digit;
    }
    public void CaseCircle(int i)
    {

        string _input = _Input.text;

        int digit1 = 0;
        int digit2 = 0;
        

        // i is the space that ends the keyword, so the first P sits at i + 1 and its digits start
        // at i + 2; digit1 and digit2 shift the later lookups by each number's length.
        if (_input[i + 1] == 'P')
        {
            digit1 = DigitSize(ref c1String, i + 2);
            int IntString = int.Parse(c1String);
            _POINTS.Add(IntString);
        }

        // For "Mvc P1 P22 P3", digit1 is 1, so the second P is sought at i + 4 after a space at i
        // + 3, giving 22 with digit2 = 2. The third P is then at i + 8 after a space at i + 7,
        // giving 3, so _POINTS gains 1, 22 and 3.
        if (_input[i + 3 + digit1] == 'P')
        {
            if (_input[i + 2 + digit1] == ' ')
            {
                digit2 = DigitSize(ref c1String, i + 4 + digit1);
                int IntString = int.Parse(c1String);
                _POINTS.Add(IntString);
            }
        }

        if (_input[i + 5 + digit1 + digit2] == 'P')
        {
            if (_input[i + 4 + digit1 + digit2] == ' ')
            {
                DigitSize(ref c1String, i + 6 + digit1 + digit2);
                int IntString = int.Parse(c1String);
                _POINTS.Add(IntString);
            }
        }

    }
}
