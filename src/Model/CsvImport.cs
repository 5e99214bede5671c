/*
 * Reads a comma-separated file line by line into ComputerMapping objects, keeping the raw text of
 * each line that fails to parse or validate instead of stopping. Load clears earlier results
 * first, so Mappings and FailedImports describe only the most recent file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ixvelor.Migrate7.InjectionMapper.Properties;
namespace Ixvelor.Migrate7.InjectionMapper.Model {
    public class CsvImport {
        List<ComputerMapping> _mappings = new List<ComputerMapping>();
        List<string> _failedImports = new List<string>();

        #region Properties

        public List<ComputerMapping> Mappings {
            get { return _mappings; }
        }

        public List<string> FailedImports {
            get { return _failedImports; }
        }

        public bool HasFailedImports {
            get { return FailedImports.Count > 0; }
        }

        #endregion

        #region Member functions

        public void Reset() {
            Mappings.Clear();
            FailedImports.Clear();
        }

        public void Load(string csvFilePath) {
            Reset();
            using(var csvFileReader = new StreamReader(csvFilePath)) {
                string readLine = csvFileReader.ReadLine();
                while(readLine != null) {
                    try {
                        Mappings.Add(ParseLine(readLine));
                    } catch(ArgumentException) {
                        FailedImports.Add(readLine);
                    }
                    readLine = csvFileReader.ReadLine();
                }
            }
        }

        ComputerMapping ParseLine(string readLine) {
            // Splits on every comma with no quoting or trimming: "pc1,pc2" gives two columns,
            // "pc1,pc2," gives three and an empty line gives one, so both of those are rejected,
            // and spaces stay part of the names.
            string[] columnValues = readLine.Split(',');
            if(columnValues.Length != 2) {
                throw new ArgumentException(Resources.CsvImport_IncorrectLineSyntax);
            }
            return new ComputerMapping(columnValues[0], columnValues[1]);
        }
        #endregion
        public CsvImport() {
        }
    }
}
