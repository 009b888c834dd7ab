#!/usr/bin/env bash
# Starts the Yahoo! JAPAN / NTP stand-in (stubs/yahoo_standin.py) and the program pointed at it:
# appSettings YahooServer and NtpServer of the built exe.config are set to the stand-in's ports.
# The program runs under the Japanese culture its users have (LANG=ja_JP.UTF-8): prices in yen, dates in Japanese order.
# Usage: stubs/start-with-standin.sh [http-port] [ntp-port]   (run under xvfb-run where there is no display)
set -e
cd "$(dirname "$0")/.."
port=${1:-8380}; ntp=${2:-8123}
bin=src/YahooAuctionSaleMonitorAppli/bin/Debug/net48
[ -f $bin/YahooAuctionSaleMonitorAppli.exe ] || dotnet build src/YahooAuctionSaleMonitorAppli
python3 stubs/yahoo_standin.py --port $port --ntp-port $ntp --seed stubs/yahoo_seed.json &
standin=$!
trap 'kill $standin' EXIT
sed -i -E "s/(key=\"YahooServer\" value=)\"[^\"]*\"/\1\"127.0.0.1:$port\"/; s/(key=\"NtpServer\" value=)\"[^\"]*\"/\1\"127.0.0.1:$ntp\"/" $bin/YahooAuctionSaleMonitorAppli.exe.config
LANG=ja_JP.UTF-8 MONO_IOMAP=all mono $bin/YahooAuctionSaleMonitorAppli.exe
