namespace Ixvelor.Migrate7.InjectionMapper.PersonalityData
{
    using System;
    using System.IO;
    using System.Text;

    /// <summary>
    /// class for handling Migrate7 personality files
    /// </summary>
    internal class PersonalityStream : FileStream
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PersonalityStream"/> class
        /// </summary>
        /// <param name="filePath">path to the sed file</param>
        public PersonalityStream(string filePath) 
            : this(filePath, FileMode.Open, FileAccess.Read)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PersonalityStream"/> class
        /// </summary>
        /// <param name="filePath">path to the sed file</param>
        /// <param name="mode">Mode to use for opening the file</param>
        public PersonalityStream(string filePath, FileMode mode)
            : this(filePath, mode, FileAccess.Read)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PersonalityStream"/> class
        /// </summary>
        /// <param name="filePath">path to the sed file</param>
        /// <param name="mode">Mode to use for opening the file</param>
        /// <param name="access">Access to use when opening the file</param>
        public PersonalityStream(string filePath, FileMode mode, FileAccess access)
            : base(filePath, mode, access)
        {
        }

        /// <summary>
        /// Reads an ASCII string from the current stream
        /// </summary>
        /// <returns>string read from the stream</returns>
        public string ReadAnsiString()
        {
            // A string is stored as a 32-bit byte count, in the machine's byte order, followed by
            // that many ASCII bytes. For example "1.2.3" is 05 00 00 00 followed by five bytes.
            int length = this.ReadInt32();
            byte[] ansiString = new byte[length];
            this.Read(ansiString, 0, length);

            // Encoding.ASCII decodes any byte above 0x7F as '?'.
            return Encoding.ASCII.GetString(ansiString);
        }

        /// <summary>
        /// Writes an ASCII string to the current stream
        /// </summary>
        /// <param name="ansiString">string to be written</param>
        public void WriteAnsiString(string ansiString)
        {
            // Characters outside ASCII are encoded as '?', so they do not survive a round trip.
            // Fields that may hold other characters go through the UTF-8 methods.
            byte[] bytes = Encoding.ASCII.GetBytes(ansiString);
            byte[] length = BitConverter.GetBytes(bytes.Length);

            // The count comes before the bytes so the reader can size its buffer before reading
            // the text.
            this.Write(length, 0, length.Length);
            this.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Reads a UTF8 encoded string from the current stream 
        /// </summary>
        /// <returns><see cref="string"/> from the stream</returns>
        public string ReadUtf8String()
        {
            // This uses the same framing as the ANSI string, but the count is read unsigned and
            // cast. A count above Int32.MaxValue becomes negative, and the array allocation then
            // throws.
            int length = (int)this.ReadUInt32();
            byte[] utf8String = new byte[length];
            this.Read(utf8String, 0, length);

            return Encoding.UTF8.GetString(utf8String);
        }

        /// <summary>
        /// Writes a UTF8 encoded string to the current stream
        /// </summary>
        /// <param name="utf8String">string to be written to the stream</param>
        public void WriteUtf8String(string utf8String)
        {
            // The prefix is the UTF-8 byte count, not the character count. "é" is one character
            // but two bytes, so its prefix is 2.
            byte[] stringBytes = Encoding.UTF8.GetBytes(utf8String);
            this.WriteUInt32(stringBytes.Length);
            this.Write(stringBytes, 0, stringBytes.Length);
        }

        /// <summary>
        /// Writes an int32 to the current stream
        /// </summary>
        /// <param name="number">number to be written</param>
        public void WriteUInt32(int number)
        {
            // The cast keeps the bits, so -1 is written as FF FF FF FF.
            this.WriteUInt32((uint)number);
        }

        /// <summary>
        /// Writes an uint32 to the current stream
        /// </summary>
        /// <param name="number">number to be written</param>
        public void WriteUInt32(uint number)
        {
            byte[] byteArray = BitConverter.GetBytes(number);
            this.Write(byteArray, 0, byteArray.Length);
        }

        /// <summary>
        /// Read the block of data off of the stream
        /// </summary>
        /// <returns>block of data</returns>
        public byte[] ReadBlock()
        {
            // A block is a 32-bit unsigned length followed by that many bytes. WriteBlock stores
            // null as length 0, so it reads back as an empty array, not as null.
            uint blockLength = this.ReadUInt32();

            // we have a count that is a signed 32 bit int
            uint totalToRead = blockLength;
            int countToRead = 0;
            int offset = 0;

            // read in blocks of data
            byte[] blockValue = new byte[blockLength];

            // Stream.Read takes an int count, so a length above Int32.MaxValue is split into two
            // reads. For 3,000,000,000 bytes that is 2,147,483,647 and then 852,516,353.
            if (blockLength > Int32.MaxValue)
            {
                countToRead = Int32.MaxValue;
                totalToRead = blockLength - (uint)countToRead;
            }
            else
            {
                countToRead = (int)blockLength;
                totalToRead = 0;
            }

            // The loop runs at most twice: once for the first part and once for any remainder.
            while (countToRead > 0)
            {
                this.Read(blockValue, offset, countToRead);

                if (totalToRead > 0)
                {
                    offset += countToRead;
                    countToRead = (int)totalToRead;
                    totalToRead = 0;
                }
                else
                {
                    countToRead = 0;
                }
            }

            return blockValue;
        }

        /// <summary>
        /// Writes a block of data to the stream
        /// </summary>
        /// <param name="blockData">data to be written to the block</param>
        public void WriteBlock(byte[] blockData)
        {
            // A null block is written as a bare zero length with no data bytes.
            if (blockData == null)
            {
                this.WriteUInt32(0);
            }
            else
            {
                this.WriteUInt32(blockData.Length);
                this.Write(blockData, 0, blockData.Length);
            }
        }

        /// <summary>
        /// Reads a int32 from the current stream
        /// </summary>
        /// <returns>Int32 read from the stream</returns>
        public int ReadInt32()
        {
            // BitConverter uses the machine's byte order, which is little-endian on x86 and x64.
            byte[] intBytes = new byte[sizeof(int)];
            this.Read(intBytes, 0, sizeof(int));

            return BitConverter.ToInt32(intBytes, 0);
        }

        /// <summary>
        /// Reads an unsigned int32 from the current stream
        /// </summary>
        /// <returns>UInt32 read from the stream</returns>
        public uint ReadUInt32()
        {
            byte[] intBytes = new byte[sizeof(uint)];
            this.Read(intBytes, 0, sizeof(uint));

            return BitConverter.ToUInt32(intBytes, 0);
        }

        /// <summary>
        /// Read a windows SystemTime time from the file
        /// </summary>
        /// <returns>DateTime based on data read in</returns>
        public DateTime ReadSystemTime()
        {
            // This is the Windows SYSTEMTIME layout: eight 16-bit fields for year, month, day of
            // week, day, hour, minute, second and millisecond.
            byte[] systemTimeData = new byte[8 * 2]; // 8 * 2 byte values
            this.Read(systemTimeData, 0, systemTimeData.Length);

            short year = BitConverter.ToInt16(systemTimeData, 0);
            int month = BitConverter.ToInt16(systemTimeData, 2);
            // Offset 4, the day of week, is skipped because DateTime derives it from the date.
            int day = BitConverter.ToInt16(systemTimeData, 6);
            int hour = BitConverter.ToInt16(systemTimeData, 8);
            int minute = BitConverter.ToInt16(systemTimeData, 10);
            int second = BitConverter.ToInt16(systemTimeData, 12);
            int millisecond = BitConverter.ToInt16(systemTimeData, 14);

            // Any field out of range, such as month 13, makes the DateTime constructor throw. The
            // result has Kind Unspecified.
            return new DateTime(year, month, day, hour, minute, second, millisecond);
        }

        /// <summary>
        /// Writes a Windows SystemTime
        /// </summary>
        /// <param name="systemTime">DateTime value to save</param>
        public void WriteSystemTime(DateTime systemTime)
        {
            // 8 * 2 byte values
            byte[] systemTimeData = new byte[8 * 2];
            // Years up to 9999 fit in a short.
            Array.Copy(BitConverter.GetBytes((short)systemTime.Year), 0, systemTimeData, 0, 2);
            Array.Copy(BitConverter.GetBytes((short)systemTime.Month), 0, systemTimeData, 2, 2);
            // DayOfWeek counts Sunday as 0, which matches the SYSTEMTIME numbering.
            Array.Copy(BitConverter.GetBytes((short)systemTime.DayOfWeek), 0, systemTimeData, 4, 2);
            Array.Copy(BitConverter.GetBytes((short)systemTime.Day), 0, systemTimeData, 6, 2);
            Array.Copy(BitConverter.GetBytes((short)systemTime.Hour), 0, systemTimeData, 8, 2);
            Array.Copy(BitConverter.GetBytes((short)systemTime.Minute), 0, systemTimeData, 10, 2);
            Array.Copy(BitConverter.GetBytes((short)systemTime.Second), 0, systemTimeData, 12, 2);
            Array.Copy(BitConverter.GetBytes((short)systemTime.Millisecond), 0, systemTimeData, 14, 2);
            // The 16 bytes go out in the same field order that ReadSystemTime expects.
            this.Write(systemTimeData, 0, systemTimeData.Length);
        }
    }
}
