/*
 * Builds an in-memory catalogue of OBD-II PIDs by crossing simulator parameters named VAL_PID_
 * with the tester's PidParameter definitions. LoadPIDs runs once per instance, guarded by Flag,
 * and for each PID number found it groups that PID's definitions into PIDByte entries. SezionaPID
 * makes one byte holding one or more bit fields, and UnisciPID makes one field that spans several
 * bytes. The resulting ListaDeiPid carries per-field masks, conversion values, format and unit,
 * and is read by the PID display parameters to scale raw values.
 */
using Seltefen.Common;
using Seltefen.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Seltefen
{
    //Oggetti ausiliari per il caching dei parametri PID-OBD

    public class PIDBit
    {
        /// <summary>
        /// For split bytes, the character index of the last '1' in the mask (see CalcolaPosizione);
        /// for multi-byte fields it comes from UnisciPID instead.
        /// </summary>
        public Byte Position;
        /// <summary>
        /// Bit count of the field: the number of '1' characters in the mask, or 8 per byte-name
        /// character for multi-byte fields.
        /// </summary>
        public Byte Size;
        public String ValueMask;
        public String CodTranslation;
        public String ConversionModel;
        /// <summary>
        /// ParametroEx_VAL_PID__EX uses Pram1 as the offset Q and Pram2 as the slope M in M * raw +
        /// Q.
        /// </summary>
        public Double ConversionPram1;
        public Double ConversionPram2;
        public String Format;
        public String MeasureUnit;
    }

    public class PIDByte
    {
        /// <summary>
        /// True when SezionaPID received more than one definition for the same byte.
        /// </summary>
        public Boolean Partizionato;
        /// <summary>
        /// Positive for split bytes (1, or the number of fields); negative for multi-byte fields,
        /// where it is minus the number of name characters.
        /// </summary>
        public SByte Size;
        /// <summary>
        /// Byte label matched against the hex digits A–D produced from counters 10–13; multi-byte
        /// fields carry a longer name that contains several of them.
        /// </summary>
        public String ValueByteName;
        public List<PIDBit> Bit;
    }


    public class PID
    {
        public String CodParameter;
        public String Name;
        /// <summary>
        /// Name holds the PID number as two uppercase hex digits, while both codes come from the
        /// first simulator parameter whose name contains those digits.
        /// </summary>
        public String CodTranslation;
        public List<PIDByte> ListaDeiByte;
    }



    public class PIDs
    {

        /// <summary>
        /// Simulator parameters of Type 1 whose names contain VAL_PID_.
        /// </summary>
        private List<Seltefen.Models.Parameter> listaPIDSim = new List<Seltefen.Models.Parameter>();
        private List<PidParameter> listaPIDOBDTester = new List<PidParameter>();

        public List<Seltefen.PID> ListaDeiPid = new List<Seltefen.PID>();
        /// <summary>
        /// Scratch list reused for each PID; it is copied into the PID and then cleared.
        /// </summary>
        private List<Seltefen.PIDByte> ElementiPID = new List<Seltefen.PIDByte>();

        /// <summary>
        /// True until the first LoadPIDs call; later calls do nothing.
        /// </summary>
        public Boolean Flag = true;

        /// <summary>
        /// Loading in the constructor means every new instance re-reads the global parameter lists;
        /// each ParametroEx_VAL_PID__EX creates its own instance.
        /// </summary>
        public PIDs()
        {
            LoadPIDs();
        }


        public void LoadPIDs()
        {
            if (Flag)
            {
                Flag = false;
                listaPIDSim = Seltefen.Priv.Dispaccio.Instance.ParameterList.Where(x => x.Name.Contains("VAL_PID_") && x.Type == 1).ToList();
                if (listaPIDSim == null)
                {
                    Seltefen.Models.Parameter newPID = new Seltefen.Models.Parameter();
                    newPID.Name = "Nessuno";
                    listaPIDSim.Add(newPID);
                }
                listaPIDOBDTester.AddRange(Seltefen.Priv.Dispaccio.Instance.PidParameterList);
                if (listaPIDOBDTester == null)
                {
                    PidParameter newPID = new PidParameter();
                    newPID.CodPidParameter = "Nessuno";
                    listaPIDOBDTester.Add(newPID);
                }

                //Creo una lista dei PID presenti tra i parametri del simulatore
                var PIDtot = new List<Byte>();
                // Candidates run over every PID number, 0 to 255; i becomes a PID when any name
                // contains its two-digit uppercase hex, e.g. 12 is tested as "0C".
                for (var i = 0; i <= Byte.MaxValue; i++)
                {
                    Boolean f = false;
                    foreach (var PIDsim in listaPIDSim)
                    {
                        if (PIDsim.Name.Contains((Convert.ToString(i, 16).PadLeft(2, '0').ToUpper())))
                        {
                            f = true;
                        }
                    }
                    if (f)
                    {
                        PIDtot.Add((Byte)i);
                    }
                }

                //Metodo: per ogni PID, trova il letterale che ha più caratteri (dai 10 ai 13) in OBDtester, confronta il PID dell'SK con i letterali del medesimo parametro dai 10 ai 13 e 
                //le mette in sequenza in una lista di PIDByte. Dopodiché, stessa cosa con letterale tamite 'LIKE' in una lista di PIDByte.
                //In seguito, prendo i bit di ogni elemento della lista di PIDByte e fa l'associazione giusta. Dopodiché, entro nella lista di PIDByte per associare i valori dei PIDByte messi in sequenza ('9A padre') ad ogni elemento della lista di PIDByte che corrisponde a simil-'9A'
                for (int i = 0; i < PIDtot.Count; i++)
                {
                    // counterSymb walks the byte letters from 10 ("A") up to 13 ("D"). After a
                    // multi-byte field both counters jump together, so counterSymb - counterMain
                    // counts the loop passes, and the loop stops once that reaches the number of
                    // definitions.
                    Byte counterSymb = 10;
                    Byte counterMain = 10;

                    PIDByte ByteSequence = new PIDByte();

                    // Tester definitions whose PID text contains the two-digit hex of the current
                    // number.
                    List<PidParameter> ListaPID = listaPIDOBDTester.Where(x => x.PID.Contains((Convert.ToString(PIDtot.ElementAt(i), 16).PadLeft(2, '0').ToUpper()))).ToList();
                    // A PID with no tester definition has nothing to scale and is left out.
                    if (ListaPID.Count == 0)
                        continue;

                    // Several definitions are walked letter by letter. A single definition becomes
                    // a multi-byte field when its name is longer than one character, and otherwise
                    // a one-field byte.
                    if (ListaPID.Count > 1)
                    {
                        while (counterSymb - counterMain < ListaPID.Count && counterSymb <= 13)
                        {
                            //FASE 1: Controllo che esista una corrispondenza in linea diretta
                            List<PidParameter> temp = ListaPID.Where(x => x.ValueByteName == Convert.ToString(counterSymb, 16).ToUpper()).ToList();

                            //Se trova una corrispondenza diretta, li mette in sequenza
                            if (temp != null && temp.Count != 0)
                            {
                                // Definitions named exactly after the letter are the fields of
                                // that one byte.
                                ByteSequence = SezionaPID(temp);
                            }
                            else
                            {
                                //FASE 2: Se non esiste una linea diretta, cerco i letterali con l'operatore LIKE
                                temp = ListaPID.Where(x => x.ValueByteName.Contains(Convert.ToString(counterSymb, 16).ToUpper())).ToList();

                                if (temp != null && temp.Count != 0)
                                {
                                    // Example: definitions "AB" and "C". At A there is no exact
                                    // match, so "AB" is merged and both counters move to 11; the
                                    // pass then ends at 12, where "C" matches directly, which ends
                                    // the loop after two passes.
                                    ByteSequence = UnisciPID(temp);
                                    // Skipping the extra letters of the merged name makes the next
                                    // pass resume after the last byte that field covers.
                                    counterSymb = Convert.ToByte(counterSymb + temp.First().ValueByteName.Length - 1);
                                    counterMain = Convert.ToByte(counterMain + temp.First().ValueByteName.Length - 1);
                                }
                                else
                                //FASE 3: Se la cerca del letterale con LIKE fallisce, interrompo la ricerca
                                {
                                    
                                    if(temp.Count == 0)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        MessageBox.Show("PID_" +  Convert.ToString(PIDtot.ElementAt(i), 16).PadLeft(2, '0').ToUpper() + "_" + Convert.ToString(counterSymb, 16).ToUpper() + " ha prodotto un errore critico. Non è stato possibile trovare il letterale che compone il parametro PID. È possibile continuare ad utilizzare il programma, ma il PID difettoso è considerato nullo. Contattare assistenza tecnica!", "Errore critico", MessageBoxButton.OK, MessageBoxImage.Error);
                                    }
                                }
                            }
                            ElementiPID.Add(ByteSequence);
                            counterSymb++;
                        }
                        counterSymb = 10;
                    }
                    else if (ListaPID.First().ValueByteName.Length > 1)
                    {
                        ElementiPID.Add(UnisciPID(ListaPID));
                    }
                    else
                        ElementiPID.Add(SezionaPID(ListaPID));
                    // ToList copies the scratch list, so the Clear that follows does not empty the
                    // PID just stored.
                    ListaDeiPid.Add(new PID() { CodParameter = listaPIDSim.Where(x => x.Name.Contains(Convert.ToString(PIDtot.ElementAt(i), 16).PadLeft(2, '0').ToUpper())).First().CodParameter, CodTranslation = listaPIDSim.Where(x => x.Name.Contains(Convert.ToString(PIDtot.ElementAt(i), 16).PadLeft(2, '0').ToUpper())).First().CodTranslation, Name = Convert.ToString(PIDtot.ElementAt(i), 16).PadLeft(2, '0').ToUpper(), ListaDeiByte = ElementiPID.ToList() });
                    ElementiPID.Clear();
                }
            }
        }

        /// <summary>
        /// Builds a single field from the first definition only. For "AB" this gives a field Size
        /// of 16 and a PIDByte Size of -2; Position is set to (Byte)(-3), which wraps to 253 in the
        /// unchecked cast.
        /// </summary>
        private PIDByte UnisciPID(List<PidParameter> elencoBit)
        {
            PIDByte ByteUnion = new PIDByte();
            var List = new List<PIDBit>();
            Boolean Partiz = false;
            SByte byteSize = -2;
            String Elemento = String.Empty;
            Elemento = elencoBit.First().ValueByteName;
            byteSize = (SByte)(-Elemento.Length);

            List.Add(new PIDBit()
            {

                Size = (Byte)(8 * Elemento.Length),
                Position = (Byte)(byteSize - 1),
                ValueMask = elencoBit.First().ValueMask,
                CodTranslation = elencoBit.First().CodTranslation,
                ConversionModel = elencoBit.First().ConversionMode,
                ConversionPram1 = elencoBit.First().ConversionParam1,
                ConversionPram2 = elencoBit.First().ConversionParam2,
                Format = elencoBit.First().Format,
                MeasureUnit = elencoBit.First().MeasureUnit
            });

            ByteUnion.Partizionato = Partiz;
            ByteUnion.Size = byteSize;
            ByteUnion.ValueByteName = Elemento;
            ByteUnion.Bit = List.ToList();

            return ByteUnion;
        }

        /// <summary>
        /// One PIDBit per definition, sorted by descending Position. Masks "11000000" and
        /// "00111111" give positions 1 and 7 with sizes 2 and 6, and the second comes first.
        /// ValueByteName is taken from the last definition.
        /// </summary>
        private PIDByte SezionaPID(List<PidParameter> elencoBit)
        {
            PIDByte ByteSplit = new PIDByte();
            var List = new List<PIDBit>();
            Boolean Partiz = false;
            SByte byteSize = 1;
            String Elemento = String.Empty;

            if (elencoBit.Count > 1)
            {
                Partiz = true;
                byteSize = (SByte)elencoBit.Count;
            }

            foreach (var bit in elencoBit)
            {
                Byte Position = CalcolaPosizione(bit.ValueMask);
                Byte Size = CalcolaValueMask(bit.ValueMask);
                Elemento = bit.ValueByteName;

                List.Add(new PIDBit()
                {
                    Position = Position,
                    Size = Size,
                    ValueMask = bit.ValueMask,
                    CodTranslation = bit.CodTranslation,
                    ConversionModel = bit.ConversionMode,
                    ConversionPram1 = bit.ConversionParam1,
                    ConversionPram2 = bit.ConversionParam2,
                    Format = bit.Format,
                    MeasureUnit = bit.MeasureUnit
                });
            }

            ByteSplit.Partizionato = Partiz;
            ByteSplit.Size = byteSize;
            ByteSplit.ValueByteName = Elemento;
            ByteSplit.Bit = List.OrderByDescending(x => x.Position).ToList();

            return ByteSplit;
        }


        /// <summary>
        /// Scans indexes 7 down to 1 and returns the first holding '1', e.g. "00110000" gives 3; if
        /// none matches the loop ends at 0. The mask must have at least eight characters.
        /// </summary>
        private Byte CalcolaPosizione(String ValueMask)
        {
            char[] over = ValueMask.ToCharArray();
            Byte pos = 7;
            for (; pos > 0; pos--)
            {
                if (over[pos] == '1')
                {
                    break;
                }
            }
            return pos;
        }

        /// <summary>
        /// Counts every '1' character in the mask, e.g. "00110000" gives 2.
        /// </summary>
        private Byte CalcolaValueMask(String ValueMask)
        {
            char[] over = ValueMask.ToCharArray();
            Byte size = 0;
            for (int i = 0; i < over.Length; i++)
            {
                if (over[i] == '1')
                    size++;
            }
            return size;
        }



    }
}
